using UnityEngine;
 
namespace Torvotor.Utils
{
    /**
     * CameraDisplay2D class
     * Description: Helper class with convenience functions for finding out by how much you
     * need to multiply sizes of objects to make it fit with the display
     */
    public class CameraDisplay2D 
    {
        /**
         * Half height of the camera in unity units
         */ 
        public static float Height { get { return Camera.main.orthographicSize; } }
         
        /**
         * Half width of the camera in unity units
         */
        public static float HalfWidth { get { return Height * Camera.main.aspect; } }
    }
}

/*
 * Places a sprite once in Start, measured in world units from the origin to the camera's visible
 * edges. VerticalEdge sets x and HorizontalEdge sets y, and NONE keeps the current coordinate. For
 * example, with orthographicSize 5, aspect 1.6 and LEFT with margin 1, HalfWidth is 8, so x = 1 −
 * 8 = −7.
 */
using UnityEngine;
 
namespace Torvotor.Utils
{
    /**
     * A component placing the object attached to it relatively to the screen edges with margins
     */
    public class RelativePosition : MonoBehaviour
    {
        public enum VerticalEdge
        {
            CENTER,
            LEFT,
            RIGHT,
            NONE
        }
     
        public enum HorizontalEdge
        {
            CENTER,
            TOP,
            BOTTOM,
            NONE
        }
     
 
        SpriteRenderer renderer { get { return GetComponent<SpriteRenderer>(); } }
        public HorizontalEdge Horizontal;
        public VerticalEdge Vertical;
        public Vector2 Pivot= new Vector2(0.5f, 0.5f);
        public float HorizontalMargin;
        public float VerticalMargin;
     
        // Use this for initialization
        void Start()
        {
            // Rebuilding the sprite with Pivot makes the margins reach the chosen pivot point
            // rather than the sprite's original pivot.
            renderer.sprite = Sprite.Create(renderer.sprite.texture, renderer.sprite.rect, Pivot);
            Vector3 toPosition = new Vector3(Vertical == VerticalEdge.LEFT ? VerticalMargin - CameraDisplay2D.HalfWidth : Vertical == VerticalEdge.RIGHT ? CameraDisplay2D.HalfWidth - VerticalMargin : Vertical == VerticalEdge.CENTER ? 0 : transform.position.x,
                                                Horizontal == HorizontalEdge.BOTTOM ? HorizontalMargin - CameraDisplay2D.Height : Horizontal == HorizontalEdge.TOP ? CameraDisplay2D.Height - HorizontalMargin : Horizontal == HorizontalEdge.CENTER ? 0 : transform.position.y, 10);
            
            // z is always forced to 10.
            transform.position = toPosition;
        }
 
    }
}

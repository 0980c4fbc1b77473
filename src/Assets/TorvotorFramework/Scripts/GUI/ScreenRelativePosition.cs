using Torvotor.Utils;
using UnityEngine;

namespace Torvotor.GUI
{
	/// <summary>Keeps its object verticalMargin from the left (vertical) edge of the screen.</summary>
	public class ScreenRelativePosition : MonoBehaviour
	{
		public float verticalMargin;

		void Update()
		{
			float left = Camera.main.transform.position.x - CameraDisplay2D.HalfWidth;
			transform.position = new Vector3(left + verticalMargin, transform.position.y, transform.position.z);
		}
	}
}

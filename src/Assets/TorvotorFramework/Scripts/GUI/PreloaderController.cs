/*
 * Loading spinner built from a Resources prefab. createPreloader instantiates it hidden and
 * centred on the main camera, IsActive shows or hides it, and Update turns it clockwise while it
 * is active.
 */
using UnityEngine;

namespace Torvotor.GUI
{
	/// <summary>The loading spinner (prefab "Prefabs/GUI/Preloader"), turning while it is shown.</summary>
	public class PreloaderController : MonoBehaviour
	{
		private const string PREFAB_PATH = "Prefabs/GUI/Preloader";
		/// <summary>
		/// Degrees per second, scaled by Time.deltaTime: one full turn each second.
		/// </summary>
		private const float ROTATION_SPEED = 360f;

		public enum Positions
		{
			Center
		}

		public static PreloaderController createPreloader()
		{
			PreloaderController preloader = Instantiate(Resources.Load<PreloaderController>(PREFAB_PATH));
			preloader.Position = Positions.Center;
			preloader.IsActive = false;
			return preloader;
		}

		public bool IsActive
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		public Positions Position
		{
			set
			{
				// Center is the only position: the spinner takes the main camera's x and y and
				// keeps its own z.
				Vector3 center = Camera.main.transform.position;
				transform.position = new Vector3(center.x, center.y, transform.position.z);
			}
		}

		void Update()
		{
			transform.Rotate(0, 0, -ROTATION_SPEED * Time.deltaTime);
		}
	}
}

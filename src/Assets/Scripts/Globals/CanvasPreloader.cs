/*
 * Keeps an active flag and shows or hides this component's GameObject to match it.
 */
using UnityEngine;

public class CanvasPreloader : MonoBehaviour {
	private static string PRELOADER_PREFAB_PATH = "Prefabs/Globals/CanvasPreloader";

	private bool isActive;

	public bool IsActive {
		get {
			return isActive;
		}
		set {
			isActive = value;
			// Deactivating the GameObject also stops this component's own Unity updates.
			gameObject.SetActive(isActive);
		}
	}
}

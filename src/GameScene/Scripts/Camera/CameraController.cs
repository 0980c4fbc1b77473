/*
 * Slides the camera between its starting position and two side-panel positions, and tracks which
 * panel is in focus. Every move stops any running slide first, so a new toggle restarts from
 * wherever the camera currently is. Closing the songs list also tells the song panel manager to
 * load a song.
 */
using System.Collections;
using UnityEngine;

namespace GameScene.Camera
{
	public class CameraController : MonoBehaviour
	{
		private const float moveTime = 0.3f;
		private const float sizePanelShadow = 0.4f;

		private Vector3 defaultPosition;
		private Vector3 settingsPosition;
		private Vector3 songsListPosition;
		private bool isFocusOnSettings;
		private bool isFocusOnSongsList;

		public bool IsFocusOnSidePannels {
			get {
				if (isFocusOnSettings || isFocusOnSongsList) {
					return true;
				}
				return false;
			}
		}

		private Vector3 SettingsPosition {
			get {
				// Zero marks "not computed yet", so the scene search runs only on first access;
				// for example, a panel width of 5 gives x = 4.6.
				if (Equals (settingsPosition, Vector3.zero)) {
					settingsPosition = new Vector3 (FindObjectOfType<SettingsController> ().PanelSize.x - sizePanelShadow, 1f, -100f);
				}
				return settingsPosition;
			}
		}

		private Vector3 SongsListPosition {
			get {
				if (Equals (songsListPosition, Vector3.zero)) {
					// Mirrors the settings position onto negative x, moving the camera the other
					// way.
					songsListPosition = new Vector3 (- FindObjectOfType<SongPanelManager>().PanelSize.x + sizePanelShadow, 1f, -100f);
				}
				return songsListPosition;
			}
		}

		private SongPanelManager songPanelManager {
			get {	
				// The scene is searched again on every access.
				return FindObjectOfType<SongPanelManager> ();
			}
		}

		public void HidePanel ()
		{
			if (isFocusOnSettings || isFocusOnSongsList) {
				moveToDefaultPostion ();
				isFocusOnSettings = isFocusOnSongsList = false;
			}
		}

		public void ToggleSettings ()
		{
			if (isFocusOnSettings) {
				moveToDefaultPostion ();
				isFocusOnSettings = false;
			} else {
				moveToSettingsPanel ();
				isFocusOnSettings = true;
			}
		}

		public void ToggleSongsList ()
		{
			if (isFocusOnSongsList) {
				moveToDefaultPostion ();
				isFocusOnSongsList = false;
				songPanelManager.LoadSong ();
			} else {
				moveToSongsListPanel ();
				isFocusOnSongsList = true;
			}
		}

		void Start ()
		{
			// Captured once here; it is the target that every return move goes back to.
			defaultPosition = transform.position;
		}

		private void moveToDefaultPostion ()
		{
			StopAllCoroutines ();
			StartCoroutine (moveToPosition (moveTime, defaultPosition));
		}

		private void moveToSettingsPanel ()
		{
			StopAllCoroutines ();
			StartCoroutine (moveToPosition (moveTime, SettingsPosition));
		}

		private void moveToSongsListPanel ()
		{
			StopAllCoroutines ();
			StartCoroutine (moveToPosition (moveTime, SongsListPosition));
		}

		private IEnumerator moveToPosition (float time, Vector3 position)
		{
			var elapsedTime = 0f;
			var startPosition = transform.position;

			while (elapsedTime < time) {
				// The fraction grows from 0 but the loop ends before it reaches 1. With moveTime
				// 0.3 and 0.1-second frames, it takes the values 0, 0.33 and 0.67.
				transform.position = Vector3.Lerp (startPosition, position, (elapsedTime / time));
				elapsedTime += Time.deltaTime;
				yield return new WaitForEndOfFrame ();
			}

			// Snaps to the exact target, because the last interpolation step stops short of it.
			if (!Equals (transform.position, position)) {
				transform.position = position;
			}
		}
	}
}

/*
 * In-game settings panel. Its close button asks the main camera's CameraController to toggle the
 * panel. Its more-settings button stores the current mode and song in GameManager, flags that the
 * settings scene was opened from the game, and loads SettingsScene. Handlers are attached in Awake
 * and removed when LoadingSceneController raises its close-scene event. Setup hides the metronome
 * row and moves the rows up to fill its space.
 */
using System.Collections.Generic;
using UnityEngine;
using Torvotor.GUI;
using GameScene.Camera;
using Torvotor.Midi;

/// <summary>
/// Settings controller.
/// </summary>
public class SettingsController : MonoBehaviour {

	GUIButton _closeButton;
	GUIButton _moreSettings;

	public Vector3 PanelSize {
		get {
			return transform.FindChild ("Background").GetComponent<SpriteRenderer>().bounds.size;
		}
	}

	GUIButton closeButton {
		get {
			if (_closeButton == null) {
				_closeButton = transform.FindChild ("CloseButton").GetComponent<GUIButton>();
			}
			return _closeButton;
		}
	}
	
	GUIButton moreSettings {
		get {
			if (_moreSettings == null) {
				_moreSettings = transform.FindChild ("MoreSettings").GetComponent<GUIButton>();
			}
			return _moreSettings;
		}
	}

	void Awake ()
	{
		LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
		moreSettings.RealaseEvent += moreSettings_RealaseEvent;
		closeButton.RealaseEvent += new System.EventHandler<System.EventArgs> (closeButton_RealaseEvent);
		Setup ();
	}

	void LoadingSceneController_OnCloseSceneEvent ()
	{
		moreSettings.RealaseEvent -= moreSettings_RealaseEvent;
		closeButton.RealaseEvent -= new System.EventHandler<System.EventArgs> (closeButton_RealaseEvent);
		LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
	}

	void closeButton_RealaseEvent (object sender, System.EventArgs e)
	{
		UnityEngine.Camera.main.GetComponent<CameraController> ().ToggleSettings ();
		
	}

	void moreSettings_RealaseEvent (object sender, System.EventArgs e)
	{
		// The song is taken from whichever MidiPlayer is in the scene at the moment of the click.
		GameManager.Instance.GameSceneStatus = new GameStatus (){
			GameMode = GameController.GMode,
			CurrentSong = GameObject.FindObjectOfType<MidiPlayer>().Song
		};
		GameManager.Instance.GameSceneFromSettings = true;
		LoadingSceneController.LoadScene("SettingsScene");
	}

	void Setup ()
	{
		List<Transform> transfers = new List<Transform> ();
		transfers.Add (transform.FindChild ("Metronome"));
		transfers.Add (transform.FindChild ("OctavesNameRow"));
		transfers.Add (transform.FindChild ("VolumeRow"));
		
		//disable for now
		transfers [0].gameObject.SetActive (false);
		
		// The shift is the gap from the metronome row to the next row: metronome at y 0 and the
		// octaves row at y -50 give 50, so all three rows rise by 50 and the octaves row takes the
		// metronome row's old place.
		Vector2 position;
		
		//calculate elements shift
		float shift = (transfers [0].localPosition.y - transfers [1].localPosition.y) * 1;
		
		//move every element
		foreach (Transform trans in transfers) {
			position = trans.localPosition;
			position.y += shift;
			trans.localPosition = position;
		}
	}
}

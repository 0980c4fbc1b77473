/*
 * Shows the current song's name and a mm:ss clock in the game scene; the labels are looked up
 * under SongName/Canvas on every access.
 */
using UnityEngine;
using Torvotor.Midi;
using UnityEngine.UI;

public class SongNameGS : MonoBehaviour {

	Text Name {
		get {
			return transform.FindChild("SongName/Canvas/SongName").GetComponent<Text>();
		}
	}


	Text Time {
		get {
				return transform.FindChild("SongName/Canvas/Time").GetComponent<Text>();
		}
	}

	GameObject Main {
		get {
			return transform.FindChild("SongName").gameObject;
		}
	}

	int counter = 0;
	
	public void Hide() {
		Main.SetActive(false);
	}
	
	public void Show() {
		Main.SetActive(true);
	}

	public void SetName(Song song) {
		counter = 0;
		Name.text = song.Helper.SongName;
		Time.text = "00:00";
		Show();
	}

	public void SetTime(float time) {
		counter = (int)time;
		// Only whole seconds are shown: 125.7 gives counter 125, displayed as "02:05"; "D" + 2 is
		// the format "D2".
		Time.text = (counter / 60).ToString ("D" + 2) + ":" + (counter % 60).ToString ("D" + 2);
	}

	// Use this for initialization
	void Start () {
		// Half-transparent white text, with outlines and best-fit sizing between 10 and 30.
		Color color = new Color(1.0f,1.0f,1.0f, 0.5f);
		Name.color = color;
		Time.color = color;
		
		Name.gameObject.AddComponent<Outline>();
		Time.gameObject.AddComponent<Outline>();

		Name.resizeTextForBestFit = Time.resizeTextForBestFit = true;
		Name.resizeTextMinSize = Time.resizeTextMinSize = 10;
		Name.resizeTextMaxSize = Time.resizeTextMaxSize = 30;
	}

}

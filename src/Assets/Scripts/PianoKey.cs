/*
 * Drives one on-screen piano key. It turns a MIDI note number into a display name, lights up when
 * a bullet reaches it, and scores the player's presses. onBulletHit marks the key active and
 * starts stopBullet, which waits for the bullet's length and then ends the note. If no press came
 * in time, stopBullet resets the clean-timing count and calls Correctness(0). pressEvent and
 * realaseEvent come from the GUIButton on the same object and are attached in Start. A press while
 * the key is active earns points once; any other press deducts points and counts a mistake in
 * Career mode.
 */
using UnityEngine;
using System.Collections;
using Torvotor.Midi;

public class PianoKey : MonoBehaviour {
	
	public enum NoteName : int {
		C = 0,
		Cis = 1,
		D = 2,
		Dis = 3,
		E = 4,
		F = 5,
		Fis = 6,
		G = 7,
		Gis = 8,
		A = 9,
		Ais = 10,
		B = 11,
	}
	
	public enum SolmizationNoteName : int {
		Do = 0,
		Cis,
		Re,
		Dis,
		Mi,
		Fa,
		Fis,
		Sol,
		Gis,
		La,
		Ais,
		Si
	}
	
	private GameController gController;
	private SpriteRenderer sRenderer;
	private bool wasReleased;
	
	private Color blue = new Color(.1254902F, .7529412F, .8627451F);
	
	Sprite keySprite;
	int noteMidiValue;

	float topMargin;

	private MidiPlayer pPlayer;

	protected bool isActiveted = false;

	Color originalColor;
	
	private Torvotor.GUI.GUIButton button;

	private bool isColoring;
	private int againCount;
	
	public GameController GController {
		get {
			return gController;
		}
		set {
			gController = value;
		}
	} 
	
	public Sprite KeySprite {
		get {
			return renderer.sprite;
		}
		set {
			renderer.sprite = value;
		}
	} 
	
	public int NoteMidiValue {
		get {
			return noteMidiValue;
		}
		set {
			noteMidiValue = value;
		}
	} 

	/// <summary>
	/// Note name plus octave by integer division: 61 gives 61 % 12 = 1 and 61 / 12 = 5, so "Cis5"
	/// under the C_D setting; 60 under the other setting gives "Do5".
	/// </summary>
	public string NoteNameString {
		get {
			if (GameManager.Instance.GameSettings.CurrentOctavesName == Settings.OctavesNames.C_D) {
				string s1 = ((NoteName) (noteMidiValue % 12)).ToString();
				string s2 = (noteMidiValue / 12).ToString ();
				return s1 + s2;
			} else {
				string s1 = ((SolmizationNoteName) (noteMidiValue % 12)).ToString();
				string s2 = (noteMidiValue / 12).ToString ();
				return s1 + s2;
			}
		}
	} 

	public float KeyWidth {
		get {
			return gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
		}
	} 

	public bool IsActivated {
		get {
			return isActiveted;
		}
	} 

	GameObject KeyCollideEffect {
		get {
			return transform.FindChild("PianoHit").gameObject;
		}
	}

	public SpriteRenderer SRenderer {
		get {
			if (ReferenceEquals (sRenderer, null)) {
				sRenderer = GetComponent<SpriteRenderer> ();
			}
			return sRenderer;
		}
	}

	public bool WasReleased {
		get {
			return wasReleased;
		} 
		set {
			wasReleased = true;
		}
	}

	public float TopMargin {
		get {
			return topMargin;
		}
	}

	SpriteRenderer renderer {
		get {
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (ReferenceEquals(sr, null)) {
				sr = gameObject.AddComponent<SpriteRenderer> ();
			}
			return sr;
		}
	}
	
	protected MidiPlayer player {
		get {
			if (ReferenceEquals(pPlayer, null)) {
				pPlayer = FindObjectOfType<MidiPlayer>();
			}
			return pPlayer;
		}
	}
	
	/// <summary>
	/// originalColor starts as the default struct, which equals Color.clear, so the first read
	/// copies the button's OriginalColor; a clear OriginalColor is fetched again on each read.
	/// </summary>
	Color OColor {
		get {
			if (Equals(originalColor, UnityEngine.Color.clear)) {
				originalColor = GetComponent<Torvotor.GUI.GUIButton> ().OriginalColor;
			}
			return originalColor;
		}
	}
	
	Torvotor.GUI.GUIButton Button {
		get {
			if (button == null) {

				button = GetComponent<Torvotor.GUI.GUIButton>();
			}
			return button;
		}
	}
	
	protected void Start() {
		Button.PressEvent += new System.EventHandler<System.EventArgs>(pressEvent);
		Button.RealaseEvent += new System.EventHandler<System.EventArgs>(realaseEvent);
		
		LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
		
		this.gameObject.name = NoteNameString;
		// Half the sprite's world height added to its y position; exposed through TopMargin.
		topMargin = SRenderer.bounds.size.y / 2 + gameObject.transform.position.y;

	}

	void LoadingSceneController_OnCloseSceneEvent ()
	{
		Button.PressEvent -= new System.EventHandler<System.EventArgs>(pressEvent);
		Button.RealaseEvent -= new System.EventHandler<System.EventArgs>(realaseEvent);
		LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
	}

	public void onBulletHit(Bullet bullet) {
		KeyCollideEffect.SetActive(true);
		isActiveted = true;
		if (GameController.GMode == GameController.GameMode.Learn) {
			player.PlaySound(1, NoteMidiValue);
		}
		renderer.color = blue;
		// Stopping by name cancels a stopBullet still waiting from an earlier bullet, so only the
		// newest bullet's timer ends the note.
		StopCoroutine("stopBullet");
		StartCoroutine("stopBullet", bullet);
		bullet.OnDestinationPosition -= this.onBulletHit;
		// Assigning null clears every handler left on the bullet, not only this key's.
		bullet.OnDestinationPosition = null;
	}
	
	public void Color() {
		renderer.color = UnityEngine.Color.green;
	}
	
	public void StopColor() {
		renderer .color = OColor;
	}
	
	public IEnumerator redColor() {
		renderer.color = UnityEngine.Color.red;
		yield return new WaitForSeconds(1.0f);
		renderer .color = OColor;
	}
	
	IEnumerator stopBullet(Bullet bullet) {
		yield return new WaitForSeconds(bullet.Lenght);
		KeyCollideEffect.SetActive(false);
		player.StopSound(1, NoteMidiValue);
		isActiveted = false;
		bullet.gameObject.SetActive(false);
		StopColor();
		// wasReleased is set only by a credited press, so here it means the player hit this note;
		// without such a press the streak resets and Correctness(0) is reported.
		if (!wasReleased){
			gController.CleanTimingCount = 0;
			gController.Correctness(0);
		}
		wasReleased = false;
	}
	
	void pressEvent(object sender, System.EventArgs args) {
		// In Learn mode an active key is already sounding from onBulletHit, so the press does not
		// play it again.
		if (GameController.GMode != GameController.GameMode.Learn || !IsActivated)  {
			player.PlaySound(1, NoteMidiValue);		
		}
		StopColor();
		// Points come only on the first press during one activation; WasReleased blocks repeats
		// until stopBullet clears the field.
		if (IsActivated  && !WasReleased) {
			GController.AddPoints ();
			Color ();
			WasReleased = true;
		} else {
			if (GameController.GMode == GameController.GameMode.Career) {
				GController.RemovePoints ();
				GameManager.Instance.GameState.Mistakes++;
			}
			if (GameController.GMode == GameController.GameMode.Career || GameController.GMode == GameController.GameMode.Learn) {
				StartCoroutine (redColor ());
			}
			
		}
	}
	
	private void realaseEvent(object sender, System.EventArgs args) {
		// In Learn mode the key keeps its color after release; stopBullet resets it when the note
		// ends.
		if (GameController.GMode != GameController.GameMode.Learn) {
			StopColor ();
		}
		player.StopSound(1, NoteMidiValue);
	}

}

/*
 * Spawns note bullets from an object pool above the piano key that plays a MIDI note, colors them
 * as black or white keys, and gives each the key's top edge as its target and the key's hit
 * callback. If the key lies within one unit of a screen edge, FireBullet shifts the mini keyboard,
 * while CheckPosition shows the left or right arrow instead. resetArrows hides both arrows again.
 */
using UnityEngine;
using Midi.Helpers;
using Torvotor.Midi;
using System.Collections.Generic;

public class BulletPool : MonoBehaviour
{
	/// <summary>
	/// Filled on the first access through Keys and never refreshed, so keys created after that call
	/// are not found.
	/// </summary>
	private PianoKey[] keys;
	private KeyboardBehaviour keyboard;
	private MiniKeyboardBehaviour mKeyboard;
	private Vector2 helper = new Vector2 ();
	private GameObject bullet;
	private Color whiteKeyColor = Constants.Colors.whitePianoKeyColor;
	private Color blackKeyColor = Constants.Colors.blackPianoKeyColor;
	private GameObject moveToLeft;
	private GameObject moveToRight;
	private Bullet.MoveDirection moveDirectionHelper;
	private List<GameObject> helperBulletsList;

	private PianoKey[] Keys {
		get {
			if (keys == null) {
				keys = FindObjectsOfType<PianoKey> ();
			}
			return keys;
		}
	}

	private KeyboardBehaviour Keyboard {
		get {
			// ReferenceEquals bypasses Unity's overloaded null check, so only a field that was
			// never set triggers the scene search.
			if (object.ReferenceEquals (keyboard, null)) {
				keyboard = FindObjectOfType<KeyboardBehaviour> ();
			}
			return keyboard;
		}
	}

	private MiniKeyboardBehaviour MKeyboard {
		get {
			if (object.ReferenceEquals (mKeyboard, null)) {
				mKeyboard = FindObjectOfType<MiniKeyboardBehaviour> ();
			}
			return mKeyboard;
		}
	}

	void Start ()
	{
		// Start expects an object named Arrows with children named Left and Right.
		moveToLeft = GameObject.Find ("Arrows").transform.FindChild ("Left").gameObject;
		moveToRight = GameObject.Find ("Arrows").transform.FindChild ("Right").gameObject;
		helperBulletsList = new List<GameObject> ();

	}

	public void DeactiveBullets ()
	{
		ObjectPooler.Pooler.DeactivePooledObjects ();
	}

	public void CheckPosition (int midiKeyNote)
	{
		foreach (var key in Keys) {
			if (key.NoteMidiValue == midiKeyNote) {
				float diff = 0;
				if (key.transform.position.x < 0) {

					// Example with HalfWidth 5 and KeyWidth 0.5: a key at x -4.5 gives -5.5 < -5,
					// so diff is -4.5 - 1 + 5 - 0.5 = -1 and the left arrow is shown. A key more
					// than one unit inside the edge keeps diff at 0 and shows nothing.
					if (key.transform.position.x - 1 < -Torvotor.Utils.CameraDisplay2D.HalfWidth) {
						diff = key.transform.position.x - 1 + Torvotor.Utils.CameraDisplay2D.HalfWidth - KeyboardGenerator.KeyWidth;
					}
				}
				if (key.transform.position.x > 0) {
					if (key.transform.position.x + 1 > Torvotor.Utils.CameraDisplay2D.HalfWidth) {
						diff = key.transform.position.x + 1 - Torvotor.Utils.CameraDisplay2D.HalfWidth + KeyboardGenerator.KeyWidth;
					}	
				}
				// Arrows are only switched on here; resetArrows is what hides them.
				if (diff != 0) {
				
					if (diff < 0) {
						moveToLeft.SetActive (true);
					} else {
						moveToRight.SetActive (true);
					}
				}
			}
		}
	}

	public void resetArrows ()
	{
		moveToLeft.SetActive (false);
		moveToRight.SetActive (false);
	}

	public void FireBullet (int midiKeyNote, float lenght, AudioSource source)
	{

		bullet = ObjectPooler.Pooler.GetPooledObject (false);
		Bullet bulletHelper = bullet.GetComponent<Bullet> ();
		bulletHelper.Lenght = lenght;
		bulletHelper.MidiValue = midiKeyNote;
		bulletHelper.Source = source;
		// Pitch classes 1, 3, 6, 8 and 10 are the sharps, which sit on black keys: note 61 % 12 =
		// 1 gets the black color, and 60 % 12 = 0 gets the white one.
		int midiNoteTemp = (midiKeyNote % 12);
		if ((midiNoteTemp == 1) || (midiNoteTemp == 3) || (midiNoteTemp == 6) ||
		               (midiNoteTemp == 8) || (midiNoteTemp == 10)) {
			bulletHelper.SRendered.color = blackKeyColor;
		} else {
			bulletHelper.SRendered.color = whiteKeyColor;
		}
		foreach (var key in Keys) {
			if (key.NoteMidiValue == midiKeyNote) {

				bulletHelper.DestinationPosY = key.TopMargin;
				bulletHelper.OnDestinationPosition = key.onBulletHit;
				helper.x = key.transform.position.x;
				// The bullet spawns at the key's x and one full screen height above the camera's
				// y.
				helper.y = Torvotor.Utils.CameraDisplay2D.Height + Camera.main.transform.position.y;
				bulletHelper.Transform.position = helper;
				float diff = 0;
				if (bullet.transform.position.x < 0) {
					if (bulletHelper.Transform.position.x - 1 < -Torvotor.Utils.CameraDisplay2D.HalfWidth) {
						// On the left side the offset subtracts one and a half key widths: with
						// HalfWidth 5, KeyWidth 0.5 and x -4.5 it gives -4.5 + 5 - 0.5 - 0.25 =
						// -0.25.
						diff = bullet.transform.position.x + Torvotor.Utils.CameraDisplay2D.HalfWidth - KeyboardGenerator.KeyWidth - KeyboardGenerator.KeyWidth / 2;
					}
				}
				if (bullet.transform.position.x > 0) {
					if (bulletHelper.Transform.position.x + 1 > Torvotor.Utils.CameraDisplay2D.HalfWidth) {
						diff = bullet.transform.position.x - Torvotor.Utils.CameraDisplay2D.HalfWidth + KeyboardGenerator.KeyWidth;
					}	
				}
				if (diff != 0) {
					MKeyboard.changePosition (diff, Constants.Others.MOVE_KEYBOARD_TIME);
				}
				break;
			}
		}
		// The bullet is activated only after its values are set. If no key matched, it is still
		// activated, with only its length, note, source and color updated.
		bullet.SetActive (true);
	}

	private bool isVisibleOnScreen (GameObject obj)
	{
		if (obj.transform.position.x < -Torvotor.Utils.CameraDisplay2D.HalfWidth || obj.transform.position.x > Torvotor.Utils.CameraDisplay2D.HalfWidth) {
			return false;
		}
		return true;
	}

	private float calcuateDistance (Transform transform_1, Transform transform_2)
	{
		Vector3 transform_1_temp = transform_1.position;
		transform_1_temp.x = transform_2.position.x;
		return Vector3.Distance (transform_1.position, transform_1_temp);
	}

}

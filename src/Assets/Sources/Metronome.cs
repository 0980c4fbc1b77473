/*
 * Builds and lays out the metronome overlay, a singleton prefab parented to the main camera with
 * two side panels of controls, and moves its collapsed "off" icon around the screen edges. Awake
 * caches child transforms and the shared MetronomeSettings, and Start then computes the layout and
 * shows either the full GUI or the collapsed icon, depending on settings.metronomeOnSettings. The
 * smoothing coroutines move one step per frame and restart themselves until the target is within
 * MIN_SCALE. Only the one-axis variant writes the settled icon position back to settings and saves
 * it. The delayed helpers pick the screen edge to snap the icon to.
 */
using UnityEngine;
using System.Collections;
using Torvotor.GUI;
using UnityEngine.UI;

public class Metronome : MonoBehaviour {

	/// <summary>
	/// Holds the most recently started smoothing coroutine, so later code can pass it to
	/// StopCoroutine.
	/// </summary>
	public IEnumerator objectSmoothDampCorountine;

	private const string METRONOME_PREFAB_PATH = "Prefabs/Metronome/Metronome";
	/// <summary>
	/// Cached singleton. Unity's overloaded bool test treats a destroyed instance as false, so the
	/// Instance getter then loads and instantiates a fresh copy of the prefab.
	/// </summary>
	private static Metronome INSTANCE;

    /// <summary>
    /// Shared with MetronomeManagerScript. The layout reads it, and the smoothing code writes the
    /// remembered icon position back into it.
    /// </summary>
    private MetronomeSettings settings;

    [HideInInspector]
	public float locScale;
	[HideInInspector]
	public bool outsideScene;
	[HideInInspector]
	public bool metOFFmove;
    [HideInInspector]
	public Transform metronomOFF;
    [HideInInspector]
	public Transform closeSide;
    [HideInInspector]
	public Transform metronomeGUI;
    [HideInInspector]
	public GameObject playSide;
	[HideInInspector]
	public GameObject backgroundCollider;
    [HideInInspector]
	public SpriteRenderer backgroundSpriteRenderer;
		
	[HideInInspector]
	public Vector3 tmpMetOFFPosition;
	[HideInInspector]
	public float cameraPozY;

    /// <summary>
    /// Only the cross-axis component is used: the clamped coordinate held fixed while the other
    /// axis is smoothed.
    /// </summary>
    private Vector3 offPoz;
	/// <summary>
	/// These velocities are fields rather than locals, so SmoothDamp keeps its speed across the
	/// chain of coroutine instances, each of which runs one step.
	/// </summary>
	private float yVelocity = 0f;
	private float xVelocity = 0f;
	private bool metOFFMoved = false;

	/// <summary>
	/// Used both as the collapsed scale of hidden elements and as the distance at which smoothing
	/// counts as finished.
	/// </summary>
	public const float MIN_SCALE = 0.01f;


	private Transform playMeterSide;
	private Transform tapVolumeSide;
	private Transform volumeSide;
	private Transform meterSide;
	private Transform meterTxtSide;
	private Transform meter5Side;
	private Transform changeMusicSide;
	private Transform tapButtonSide;
	private Transform borderline1Side;
	private Transform borderline2Side;
	private Transform tempoSide;
	private Transform tempoNameSide;


	public static Metronome Instance {
		get {
			if (!INSTANCE) 
			{
				// Loads the prefab from a Resources path and clones it on first access.
				INSTANCE = Instantiate<Metronome>(Resources.Load<Metronome> (METRONOME_PREFAB_PATH));
				if (INSTANCE == null)
				{
					Debug.Log ("Prefab not loaded, path: " + METRONOME_PREFAB_PATH);
				}
			}
			return INSTANCE;
		}
	}


	void Awake () {
        // For example, an orthographic camera of size 5 at local y 0 gives cameraPozY = 5.
        cameraPozY = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y - Camera.main.transform.localPosition.y;

        backgroundCollider = GameObject.Find("BackgroundCollider");
        backgroundSpriteRenderer = backgroundCollider.GetComponentInChildren<SpriteRenderer>();

        // GameObject.Find does not return inactive objects, so the collider must be looked up
        // before it is switched off here.
        backgroundCollider.SetActive(false);

		metronomeGUI = transform.Find ("MetronomeGUI");
		closeSide = transform.Find ("close");
		metronomOFF = transform.Find ("metronomeOFF");

		playMeterSide = transform.Find ("MetronomeGUI/MeterPlay_Side");
		tapVolumeSide = transform.Find ("MetronomeGUI/TapVolume_Side");
		volumeSide = transform.Find ("MetronomeGUI/TapVolume_Side/SliderVolume");

		meterSide = transform.Find ("MetronomeGUI/MeterPlay_Side/Meter");
		meterTxtSide = transform.Find ("MetronomeGUI/MeterPlay_Side/Meter/metrum_txt");
        meter5Side = transform.Find("MetronomeGUI/MeterPlay_Side/Meter/metrum5_txt");

		changeMusicSide = transform.Find ("MetronomeGUI/MeterPlay_Side/ChangeMusic");

		// Unlike its neighbours, this is a scene-wide lookup by path, so the object must be active
		// when Awake runs.
		playSide = GameObject.Find ("MetronomeGUI/MeterPlay_Side/play");

		tapButtonSide = transform.Find ("MetronomeGUI/TapVolume_Side/tap_button");
		borderline1Side = transform.Find ("MetronomeGUI/TapVolume_Side/borderline_0");
		borderline2Side = transform.Find ("MetronomeGUI/MeterPlay_Side/borderline_1");

		tempoSide = transform.Find ("MetronomeGUI/TapVolume_Side/SliderTempo");
		tempoNameSide = transform.Find ("MetronomeGUI/TapVolume_Side/tempoName_Txt");

		// Start and LandscapeLayout both read settings, so this assignment has to happen in Awake,
		// before either of them.
		settings = MetronomeManagerScript.Instance.settings;
	}


	public void Start () {
		gameObject.SetActive (true);

        // Has to run first because it computes locScale, which is used below for the icon scale.
        LandscapeLayout();
        // Parenting to the camera makes the overlay follow it. Only x and y are zeroed, which
        // keeps the prefab's depth.
        transform.parent = Camera.main.transform;
		transform.localPosition = new Vector3 (0, 0, transform.localPosition.z);

		// Overrides the corner set in LandscapeLayout: aspect * orthographicSize is the
		// half-width, so the button sits one unit in from the top-right corner. With size 5 and a
		// 16:9 aspect this gives about (7.89, 4, -10).
		closeSide.localPosition = new Vector3 (Camera.main.aspect * Camera.main.orthographicSize - 1, Camera.main.orthographicSize - 1, -10);

		// When the metronome is on, the full GUI stays visible: the play button is hidden and the
		// off icon is collapsed to zero scale.
		if (settings.metronomeOnSettings) {
			playSide.SetActive (false);
			metronomOFF.localScale = new Vector3 (0, 0, 1);
		}
		else {
            backgroundCollider.SetActive(false);
            // With the metronome off, the close button is pushed further back in depth, to z -120
            // from the -10 set above.
            closeSide.localPosition += new Vector3 (0, 0, -110);

			metronomeGUI.localScale = new Vector3 (MIN_SCALE, MIN_SCALE, 1);
			metronomOFF.localScale = new Vector3 (locScale, locScale, -10);
        

			// Before the icon has ever been tapped, its remembered position starts at the close
			// button's corner. Otherwise the position restored from settings is used.
			if (settings.beforemetOFFtap) {
				settings.oldmetOFFposition.x = closeSide.transform.localPosition.x;
				settings.oldmetOFFposition.y = closeSide.transform.localPosition.y;
				settings.oldmetOFFposition.z = -20;
			}

			metronomOFF.localPosition = settings.oldmetOFFposition;
        }

		// Collapsed in both cases; it stays invisible until something rescales it.
		closeSide.localScale = new Vector3(MIN_SCALE, MIN_SCALE, 1);

		// In FreeStyle mode with the metronome off, the tempo slider, tap button, tempo arrows and
		// every meter button that carries a GUIButton are disabled, and the slider background is
		// greyed.
		if (GameController.GMode == GameController.GameMode.FreeStyle && !settings.metronomeOnSettings) {			
			tempoSide.GetComponentInParent<Slider>().interactable = false;
			tapButtonSide.GetComponentInParent<GUIButton>().State = GUIButtonState.DISABLED;

			tempoSide.Find ("arrow_down").GetComponent<DoubleTap_LongPressScript> ().enabled = false;
			tempoSide.Find ("arrow_down").GetComponent<GUIButton> ().State = GUIButtonState.DISABLED;
			tempoSide.Find ("arrow_up").GetComponent<DoubleTap_LongPressScript> ().enabled = false;
			tempoSide.Find ("arrow_up").GetComponent<GUIButton> ().State = GUIButtonState.DISABLED;

			for (int i = 0; i < meterSide.childCount; i++) {
				if (meterSide.GetChild (i).GetComponent<GUIButton> () != null) {
					meterSide.GetChild (i).GetComponent<GUIButton> ().State = GUIButtonState.DISABLED;							
					if (meterSide.GetChild (i).GetComponent<DoubleTap_LongPressScript> () != null) {
						meterSide.GetChild (i).GetComponent<DoubleTap_LongPressScript> ().enabled = false;	
					}
				}
			}
			// 125/255 is about 0.49 on every channel, including alpha, which gives a
			// half-transparent grey.
			tempoSide.Find ("Background").GetComponent<Image> ().color = new Color (125f/255f, 125f/255f, 125f/255f, 125f/255f);
		}
		else {			
			tempoSide.GetComponentInParent<Slider>().interactable = true;
			tapButtonSide.GetComponentInParent<GUIButton>().State = GUIButtonState.ENABLED;

			tempoSide.Find ("arrow_down").GetComponent<DoubleTap_LongPressScript> ().enabled = true;
			tempoSide.Find ("arrow_down").GetComponent<GUIButton> ().State = GUIButtonState.ENABLED;
			tempoSide.Find ("arrow_up").GetComponent<DoubleTap_LongPressScript> ().enabled = true;
			tempoSide.Find ("arrow_up").GetComponent<GUIButton> ().State = GUIButtonState.ENABLED;

			for (int i = 0; i < meterSide.childCount; i++) {
				if (meterSide.GetChild (i).GetComponent<GUIButton> () != null) {
					meterSide.GetChild (i).GetComponent<GUIButton> ().State = GUIButtonState.ENABLED;
					if (meterSide.GetChild (i).GetComponent<DoubleTap_LongPressScript> () != null) {
						meterSide.GetChild (i).GetComponent<DoubleTap_LongPressScript> ().enabled = true;
					}
				}
			}
			tempoSide.Find ("Background").GetComponent<Image> ().color = new Color (255, 255, 255, 255);
		}
	}
		


    private void LandscapeLayout()
    {
        // Aspect ratio times 0.55: 1920x1080 gives about 1.78 * 0.55 ≈ 0.98, and 4:3 gives about
        // 0.73.
        locScale = 1f * Screen.width / Screen.height * 0.55f;

        // Scales and positions are reset before the child offsets are applied. The children are
        // laid out in panel units, and the whole panel is scaled by locScale at the end.
        tapVolumeSide.localScale = Vector3.one;
        playMeterSide.localScale = Vector3.one;

        playMeterSide.localPosition = Vector3.zero;
        tapVolumeSide.localPosition = Vector3.zero;

        tempoNameSide.localPosition = new Vector3(0f, 4.5f);
        tapButtonSide.localPosition = new Vector3(0, 2f);
        tempoSide.localPosition = new Vector3(0, -1.3f);          
        tempoSide.localScale = new Vector3(0.031f, 0.031f, 1);
        borderline1Side.localPosition = new Vector3(0f, -2.5f);
        borderline1Side.localScale = new Vector3(0.9f, 1, 1);
        volumeSide.localPosition = new Vector3(0f, -3.8f);
        volumeSide.localScale = new Vector3(0.031f, 0.031f, 1);

        borderline2Side.localScale = new Vector3(0.9f, 1, 1);
        meterSide.localPosition = new Vector3(1.5f, -2f);
        meterTxtSide.localPosition = new Vector3(-2.7f, -1.65f);
        meterSide.localScale = Vector3.one;

        // The meter-side layout differs by mode: with the metronome off, the play button is shown,
        // so the rows below it shift down to make room.
        if (settings.metronomeOnSettings)
        {
            borderline2Side.localPosition = new Vector3(0f, -1.75f);
            meter5Side.localPosition = new Vector3(1.1f, -0.3f);
            changeMusicSide.localPosition = new Vector3(0f, 0.8f);
        }
        else
        {
            borderline2Side.localPosition = new Vector3(0f, -2.1f);
            meter5Side.localPosition = new Vector3(1.1f, -0.45f);
            changeMusicSide.localPosition = new Vector3(0f, 0.2f);            
            
            playSide.transform.localPosition = new Vector3(0f, 2f);
            playSide.transform.localScale = new Vector3(1.3f, 1.3f, 1);   
        }

     

        closeSide.localScale = new Vector3(locScale, locScale, 1);
        // The y value negates the bottom edge. With the camera at the origin and half-height 5, y
        // is -(-5 + locScale) = 5 - locScale, just inside the top edge.
        closeSide.localPosition = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - 1 * locScale, -(Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).y + 1 * locScale), -1);

        // The two panels sit symmetrically at ±4 * locScale, for example about ±3.9 at 16:9.
        playMeterSide.localPosition = new Vector3(locScale * 4, 0);
        tapVolumeSide.localPosition = new Vector3(locScale * -4, 0);

        tapVolumeSide.localScale = new Vector3(locScale, locScale, 1);
        playMeterSide.localScale = new Vector3(locScale, locScale, 1);   
    }




	/// <summary>
	/// Moves the object along one axis, x when transformX is true and y otherwise, toward position
	/// by one SmoothDamp step per frame. The other axis is clamped to stay 0.8 * locScale inside
	/// the screen edges. The coroutine waits one frame, takes one step, then either starts a fresh
	/// copy of itself or, once within MIN_SCALE, stores and saves the icon's local position.
	/// </summary>
	public IEnumerator CameraSmoothDampToSettingsPosition (GameObject targetObject, float position, bool transformX) {
		metOFFmove = true;
		yield return 0;

		float smoothTime = 0.1f;
		float targetPosition = -1f;
		float difference = 0;
		bool cou = false;

		targetPosition = position;
		float newPosition;
		if (transformX == true) {
			newPosition = Mathf.SmoothDamp (targetObject.transform.position.x, targetPosition, ref yVelocity, smoothTime);
			// The clamp compares world coordinates against the top and bottom edges that
			// ScreenToWorldPoint gives at the current camera position.
			if (targetObject.transform.position.y > Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height)).y - 0.8f * locScale)
				offPoz.y = Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height)).y - 0.8f * locScale;
			else if (targetObject.transform.position.y < Camera.main.ScreenToWorldPoint (new Vector3 (0, 0)).y + 0.8f * locScale)
				offPoz.y = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0)).y + 0.8f * locScale;
			else
				offPoz.y = targetObject.transform.position.y;
			targetObject.transform.position = new Vector3 (newPosition, offPoz.y, targetObject.transform.position.z);
			difference = targetObject.transform.position.x - targetPosition;
		} else {
			newPosition = Mathf.SmoothDamp (targetObject.transform.position.y, targetPosition, ref xVelocity, smoothTime);
			if (targetObject.transform.position.x > Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0)).x - 0.8f * locScale)
				offPoz.x = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0)).x - 0.8f * locScale;
			else if (targetObject.transform.position.x < Camera.main.ScreenToWorldPoint (new Vector3 (0, 0)).x + 0.8f * locScale)
				offPoz.x = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0)).x + 0.8f * locScale;
			else
				offPoz.x = targetObject.transform.position.x;
			targetObject.transform.position = new Vector3 (offPoz.x, newPosition, targetObject.transform.position.z);
			difference = targetObject.transform.position.y - targetPosition;
		}
	
		// A gap of 0.01 or more means another step is needed. The new instance is remembered in
		// objectSmoothDampCorountine.
		if (Mathf.Abs (difference) >= MIN_SCALE) {
			objectSmoothDampCorountine = CameraSmoothDampToSettingsPosition (targetObject, position, transformX);
			StartCoroutine (objectSmoothDampCorountine);
			cou = true;
		} else {		
			// On arrival the icon's position is persisted through MetronomeManagerScript, so Start
			// can restore it next time.
			settings.oldmetOFFposition = metronomOFF.localPosition;
			MetronomeManagerScript.Instance.SaveSettings();
			tmpMetOFFPosition = metronomOFF.localPosition;
			if (cou == true) {
				StopCoroutine (objectSmoothDampCorountine);
			}
			metOFFmove = false;
		}
	
	}
		

	/// <summary>
	/// Two-axis variant working in local coordinates. It chains itself frame by frame the same way
	/// as the one-axis version, but it does not save anything to settings.
	/// </summary>
	public IEnumerator CameraSmoothDampToSettingsPosition (GameObject targetObject, float positionX, float positionY) {
		metOFFmove = true;
		yield return 0;
	
		float smoothTime = 0.1f;
		float targetPositionX;
		float targetPositionY;

		targetPositionX = positionX;
		targetPositionY = positionY;
		// If the object starts above the top edge, the y target is replaced by a point 0.8 *
		// locScale below that edge, whatever positionY was passed in.
		if (targetObject.transform.localPosition.y > cameraPozY) {
			targetPositionY = cameraPozY - 0.8f * locScale;
		}

		float newPositionX = Mathf.SmoothDamp (targetObject.transform.localPosition.x, targetPositionX, ref xVelocity, smoothTime);
		float newPositionY = Mathf.SmoothDamp (targetObject.transform.localPosition.y, targetPositionY, ref yVelocity, smoothTime);
		
		targetObject.transform.localPosition = new Vector3 (newPositionX, newPositionY, targetObject.transform.localPosition.z);
	
		float differenceX = 0;
		float differenceY = 0;
		
		differenceX = targetObject.transform.localPosition.x - targetPositionX;
		differenceY = targetObject.transform.localPosition.y - targetPositionY;
				
		// Both axes must be within MIN_SCALE before the chain stops.
		if (Mathf.Abs (differenceX) >= MIN_SCALE || Mathf.Abs (differenceY) >= MIN_SCALE) {
			objectSmoothDampCorountine = CameraSmoothDampToSettingsPosition (targetObject, positionX, positionY);
			StartCoroutine (objectSmoothDampCorountine);
		} else {
					
			if (metOFFMoved == true) {
				StopCoroutine (objectSmoothDampCorountine);
			}
			metOFFmove = false;
		}
	}
	
	/// <summary>
	/// After 0.05 seconds, puts the close button back at the top-right position computed in
	/// LandscapeLayout.
	/// </summary>
	private IEnumerator WaitCloseMetOFF () {
		yield return new WaitForSeconds (0.05f);
		closeSide.localPosition = new Vector3 (Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0)).x - 1 * locScale, -(Camera.main.ScreenToWorldPoint (new Vector3 (0, 0)).y + 1 * locScale), -1);
	}
	
	/// <summary>
	/// After 0.019 seconds, hides the close button and snaps the icon horizontally to the nearer
	/// side. A positive local x picks the right edge; anything else, including 0, picks the left
	/// edge.
	/// </summary>
	private IEnumerator WaitForMetOFFMove () {
		yield return new WaitForSeconds (0.019f);
		closeSide.localScale = new Vector3 (0, 0);

		if (metronomOFF.localPosition.x > 0) {
			if (outsideScene == true) 
				objectSmoothDampCorountine = CameraSmoothDampToSettingsPosition (metronomOFF.gameObject, Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0)).x, true);
			else
				objectSmoothDampCorountine = CameraSmoothDampToSettingsPosition (metronomOFF.gameObject, Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0)).x - 0.8f * locScale, true);
			StartCoroutine (objectSmoothDampCorountine);
		} else {
			if (outsideScene == true) 
				objectSmoothDampCorountine = CameraSmoothDampToSettingsPosition (metronomOFF.gameObject, Camera.main.ScreenToWorldPoint (new Vector3 (0, 0)).x, true);
			else
				objectSmoothDampCorountine = CameraSmoothDampToSettingsPosition (metronomOFF.gameObject, Camera.main.ScreenToWorldPoint (new Vector3 (0, 0)).x + 0.8f * locScale, true);
			StartCoroutine (objectSmoothDampCorountine);

		}
	}
	
	
	/// <summary>
	/// After 0.2 seconds, first moves the remembered x in settings to the edge on the side it was
	/// already on, then snaps the icon the same way as WaitForMetOFFMove.
	/// </summary>
	private IEnumerator WaitForMetOFFMove2 () {
		yield return new WaitForSeconds (0.2f);
		if (settings.oldmetOFFposition.x < 0f) {
			if (outsideScene == true) 
				settings.oldmetOFFposition.x = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0)).x;	
			else
				settings.oldmetOFFposition.x = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0)).x + 0.8f * locScale;
		} else {
			if (outsideScene == true)
				settings.oldmetOFFposition.x = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0)).x;
			else
				settings.oldmetOFFposition.x = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0)).x - 0.8f * locScale;
		}
		// The side is chosen from the icon's current local x, not from the remembered x adjusted
		// above. The finished snap then overwrites that remembered position with where the icon
		// actually ends up.
		if (metronomOFF.localPosition.x > 0) {
			if (outsideScene == true) 
				objectSmoothDampCorountine = CameraSmoothDampToSettingsPosition (metronomOFF.gameObject, Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0)).x, true);
			else
				objectSmoothDampCorountine = CameraSmoothDampToSettingsPosition (metronomOFF.gameObject, Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0)).x - 0.8f * locScale, true);
			StartCoroutine (objectSmoothDampCorountine);
		} else {
			if (outsideScene == true) 
				objectSmoothDampCorountine = CameraSmoothDampToSettingsPosition (metronomOFF.gameObject, Camera.main.ScreenToWorldPoint (new Vector3 (0, 0)).x, true);
			else
				objectSmoothDampCorountine = CameraSmoothDampToSettingsPosition (metronomOFF.gameObject, Camera.main.ScreenToWorldPoint (new Vector3 (0, 0)).x + 0.8f * locScale, true);
			StartCoroutine (objectSmoothDampCorountine);
		}
	}
}

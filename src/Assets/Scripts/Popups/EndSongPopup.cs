/*
 * Drives the end-of-song results popup. ShowPopup stores the score, picks a sound by whether the
 * record was beaten, and starts coroutines that spin two decorative circles and roll four digit
 * strips like a slot machine. The strips stop in a chain: number4, then number3, number2 and
 * number1, each after the previous one's bounce. A crown (on a record), the score label swing, the
 * score panel slide, the buttons and the fireworks follow. Most coroutines restart themselves step
 * by step and share the counters licznik and licznik2 and the scratch vector helperVect. HidePopup
 * stops them all and restores positions, rotations and scales, while multiplyScore replays only
 * the digit roll.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Torvotor.GUI;
using Torvotor.Audio;

/// <summary>
/// Relies on a fixed child hierarchy (background/buttons, background/score_panel, ScoreCanvas,
/// ExtraBonus) and on scene objects named spinning_circle, spinning_circle_small, crown and
/// EndFirework. If any is missing, the lookup result is dereferenced and throws a
/// NullReferenceException.
/// </summary>
public class EndSongPopup : MonoBehaviour
{
    /// <summary>
    /// Local units a digit strip moves per frame, both while it rolls freely and while it climbs to
    /// its final digit.
    /// </summary>
    private const int numbersJumps = 40;
    private const string ENDPOPUPSONG_PREFAB_PATH = @"Prefabs/Popups/EndSongPopup";

    /// <summary>
    /// The button getters find their child on first use and cache it. Unity's == reports a
    /// destroyed object as null, so a destroyed reference is looked up again.
    /// </summary>
    private GUIButton _repeatButt;
    public GUIButton repeatButton
    {
        get
        {
            if (_repeatButt == null)
                _repeatButt = transform.Find("background/buttons/repeat").GetComponent<GUIButton>();
            return _repeatButt;
        }
    }

    private GUIButton _nextButton;
    public GUIButton nextButton
    {
        get
        {
            if (_nextButton == null)
                _nextButton = transform.Find("background/buttons/next").GetComponent<GUIButton>();
            return _nextButton;
        }
    }

    private GUIButton _songListButton;
    public GUIButton songListButton
    {
        get
        {
            if (_songListButton == null)
                _songListButton = transform.Find("background/buttons/songList").GetComponent<GUIButton>();
            return _songListButton;
        }
    }

	/// <summary>
	/// Resolved lazily by BonusButton, the same way as the button getters.
	/// </summary>
	private ExtraBonus bonusButton;
    private GameObject spinning;
    private GameObject crown;
    private GameObject yourScore;
    private GameObject endfireworks;

    private GameObject number4;
    private GameObject number3;
    private GameObject number2;
    private GameObject number1;

    private GameObject spinningSmall;
    private GameObject scorePanel;
    private SpriteRenderer spinningSmallSprite;

    private IEnumerator coroutine1;
    private IEnumerator coroutine2;
    private IEnumerator coroutine3;
    /// <summary>
    /// Collapsed scale the three buttons rest at between showings; ShowObject grows them from here.
    /// </summary>
    private Vector3 startVector3 = new Vector3(0.01f, 0.01f, 1f);
    /// <summary>
    /// One roll step, added to a strip's localPosition each frame while its couNumber flag is set.
    /// </summary>
    private Vector3 helperJumps = new Vector3(0, numbersJumps, 0);
    /// <summary>
    /// Rest y shared by all four strips, read from number4 in Start; a strip placed here shows
    /// digit 0.
    /// </summary>
    private float numbersStartPosition;
    /// <summary>
    /// A strip whose y goes past numbersStartPosition + numbersHeight is snapped back to the rest
    /// y, which makes the roll wrap around.
    /// </summary>
    private float numbersHeight;
    /// <summary>
    /// Height of one digit row; digit d sits at numbersStartPosition + d * numberHeight.
    /// </summary>
    private float numberHeight;
    /// <summary>
    /// While a flag is true, its strip rolls freely by helperJumps each frame; clearing it hands
    /// the strip to its stop logic.
    /// </summary>
    private bool couNumber4;
    private bool couNumber3;
    private bool couNumber2;
    private bool couNumber1;
    /// <summary>
    /// Read from GameManager in ShowPopup; picks the long sound and the crown step.
    /// </summary>
    private bool recordBeated;
    /// <summary>
    /// Direction of the score label's swing in YourScoreJumping: true turns it by +0.2 degrees,
    /// false by -0.2.
    /// </summary>
    private bool switchYourScoreJump;
    /// <summary>
    /// True keeps the big circle spinning 13 degrees per step; YourScoreAnimation clears it to
    /// switch to the slow sway.
    /// </summary>
    private bool spinningAnimation;
    /// <summary>
    /// Direction of the big circle's sway once the fast spin ends.
    /// </summary>
    private bool switchSpinningAnimation;
    /// <summary>
    /// While true the small circle keeps spinning; Number2LastAnimation clears it, which starts the
    /// fade-out.
    /// </summary>
    private bool spinningSmallOn;
    private bool isShow;
    /// <summary>
    /// Step counter shared by Reflection (bounces of number4 and number2) and YourScoreJumping;
    /// each resets it to 0 before use.
    /// </summary>
    private int licznik;
    /// <summary>
    /// Step counter shared by ReflectionTwo (bounces of number3 and number1) and the sway in
    /// SpinningAnimation.
    /// </summary>
    private int licznik2;
    /// <summary>
    /// Captured in Start and written back by HidePopup so the next showing starts from the same
    /// pose.
    /// </summary>
    private Quaternion startSpinningRotationValue;
    private Quaternion startScoreRotationValue;
    /// <summary>
    /// Unclamped score; only the display is limited to 9999.
    /// </summary>
    private int score;
    /// <summary>
    /// Scratch vector reused by many coroutines; each sets the components it relies on just before
    /// using it.
    /// </summary>
    private Vector3 helperVect;
    private Vector3 helper;

    public bool IsShow
    {
        get { return isShow; }
    }

	private ExtraBonus BonusButton
	{
		get {
			if (bonusButton == null) {
				bonusButton = transform.FindChild("ExtraBonus").GetComponent<ExtraBonus>();
			}
			return bonusButton;
		}
	}

	public void showExtraButton(){
		BonusButton.gameObject.SetActive(true);
	}

	public void hideExtraButton(){
		BonusButton.gameObject.SetActive(false);
	}

    /// <summary>
    /// Adds whatever score currently holds. Example: ShowPopup(250) then multiplyScore(2) adds 500.
    /// </summary>
    public void SaveScore()
    {
        MyScoreController.NotesPoints += score;
    }


    /// <summary>
    /// Replays only the digit roll, through OnlyNumberAnimation, with the multiplied score. It
    /// plays no sound, starts no circle animation and does not reactivate the object.
    /// </summary>
    public void multiplyScore(int multiplier)
    {
        score *= multiplier;
        isShow = true;
        recordBeated = false;
        switchYourScoreJump = false;
        spinningAnimation = false;
        switchSpinningAnimation = false;
        spinningSmallOn = false;
        couNumber4 = true;
        couNumber3 = true;
        couNumber2 = true;
        couNumber1 = true;
        // Example: score 3000 multiplied by 4 is 12000, which is shown as 9999 while score keeps
        // 12000.
        int shownScore = Mathf.Min(score, 9999);
        int targetNumber1 = shownScore % 10;
        int targetNumber2 = (shownScore % 100) / 10;
        int targetNumber3 = (shownScore % 1000) / 100;
        int targetNumber4 = (shownScore % 10000) / 1000;
        // The ones digit goes into the parameter that drives number4, matching the mapping used by
        // ShowPopup.
        StartCoroutine(OnlyNumberAnimation(targetNumber1, targetNumber2, targetNumber3, targetNumber4));
    }
    //------------------------------------------------------------------------
    #region Coroutines
    /// <summary>
    /// Pokazuje popup. 
    /// </summary>
    /// <param name="targetNumber">Wynik od 0-9999. Wykorzystanie: Musisz wylosować wynik a następnie wywołać</param>
    /// <remarks>
    /// <example>ShowPopup(1234)</example>
    /// </remarks>
    public void ShowPopup(int targetNumber)
    {
        // Stored before the range check, so an out-of-range value is kept in score even though
        // 9999 is displayed.
        score = targetNumber;
        gameObject.SetActive(true);
        isShow = true;
        couNumber4 = true;
        couNumber3 = true;
        couNumber2 = true;
        couNumber1 = true;
        recordBeated = false;
        switchYourScoreJump = true;
        spinningAnimation = true;
        switchSpinningAnimation = true;
        spinningSmallOn = true;
        gameObject.transform.localScale = Vector3.one;

        // Must run before PlayEndGameSound, which picks the long or short clip from recordBeated.
        if (GameManager.Instance.RecordBeated)
        {
            recordBeated = true;
        }

        PlayEndGameSound();

		// Values outside 0–9999 cannot be shown on four strips, so they are displayed as 9999
		// after logging an error.
		if (targetNumber > 9999 || targetNumber < 0)
        {
            Debug.LogError("Wrong number.");
            targetNumber = 9999;
        }

        // Example: 1234 gives targetNumber1 = 4, targetNumber2 = 3, targetNumber3 = 2 and
        // targetNumber4 = 1.
        int targetNumber1 = targetNumber % 10;
        int targetNumber2 = (targetNumber % 100) / 10;
        int targetNumber3 = (targetNumber % 1000) / 100;
        int targetNumber4 = (targetNumber % 10000) / 1000;

        StartCoroutine(SpinningAnimation());
        StartCoroutine(SpinningSmallAnimation());
        // Arguments go in reverse of the parameter names, so number4 receives the ones digit (4 in
        // the example) and stops first.
        StartCoroutine(NumbersAnimation(targetNumber1, targetNumber2, targetNumber3, targetNumber4));
    }

	/// <summary>
	/// Hides the end song popup.
	/// </summary>
	public void HidePopup()
    {
        isShow = false;
        // Stops the self-restarting loops before the resets below; a loop left running would keep
        // moving or rotating the objects after they are reset.
        StopAllCoroutines();

        // Undoes NumbersUP, which slides the panel's y toward 0.9.
        helperVect.x = -0.05f;
        helperVect.y = 0.05f;
        helperVect.z = 1f;
        scorePanel.transform.localPosition = helperVect;                              

        // Returns every strip to its rest y, showing digit 0, with z set to 1.
        number4.transform.localPosition = new Vector3(number4.transform.localPosition.x, numbersStartPosition, 1f);
        number3.transform.localPosition = new Vector3(number3.transform.localPosition.x, numbersStartPosition, 1f);
        number2.transform.localPosition = new Vector3(number2.transform.localPosition.x, numbersStartPosition, 1f);
        number1.transform.localPosition = new Vector3(number1.transform.localPosition.x, numbersStartPosition, 1f);

        // The crown is only hidden when it could have been shown.
        if (recordBeated)
        {
            recordBeated = false;
            crown.SetActive(false);
        }
        // Collapses the buttons so the next ShowObject grows them again.
        songListButton.transform.localScale = startVector3;
        repeatButton.transform.localScale = startVector3;
        nextButton.transform.localScale = startVector3;
        spinning.transform.localRotation = startSpinningRotationValue;
        spinningSmall.transform.localRotation = startSpinningRotationValue;
        yourScore.transform.localRotation = startScoreRotationValue;
        // Raises alpha by one to undo the fade applied by SpinningSmallAnimation.
        spinningSmallSprite.color += new Color(0f, 0f, 0f, 1f);
        endfireworks.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Both clips go to the same audio source; the long one is used only when the record was
    /// beaten.
    /// </summary>
    void PlayEndGameSound()
    {
        if (recordBeated)
            GameManager.Instance.Audio.Play(SoundNames.EndSongLong, AudioSourceNames.EndPopupAudioSource);
        else
            GameManager.Instance.Audio.Play(SoundNames.EndSongShort, AudioSourceNames.EndPopupAudioSource);
    }
    #endregion
    #region MonoBehaviour Methods
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake()
    {
        // Centers the popup on the main camera in x and y while keeping its own z.
        transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z);
        
        // GameObject.Find only returns active objects, so these must be active when Awake runs.
        // Crown and fireworks are deactivated right after they are found.
        spinning = GameObject.Find("spinning_circle");
        spinningSmall = GameObject.Find("spinning_circle_small");
        crown = GameObject.Find("crown");
        crown.SetActive(false);
        endfireworks = GameObject.Find("EndFirework");
        endfireworks.SetActive(false);

        yourScore = transform.FindChild("ScoreCanvas/ScoreImage/ScoreObject").gameObject;
        number4 = transform.FindChild("background/score_panel/Canvas/Image/number4").gameObject;
        number3 = transform.FindChild("background/score_panel/Canvas/Image/number3").gameObject;
        number2 = transform.FindChild("background/score_panel/Canvas/Image/number2").gameObject;
        number1 = transform.FindChild("background/score_panel/Canvas/Image/number1").gameObject;
        scorePanel = transform.FindChild("background/score_panel").gameObject;
        spinningSmallSprite = spinningSmall.GetComponent<SpriteRenderer>();

        songListButton.StartScale = Vector3.one;
        nextButton.StartScale = Vector3.one;
        repeatButton.StartScale = Vector3.one;

        helperVect = new Vector3();

        // The handler unsubscribes itself, so the subscription lasts for a single scene close.
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
    }


    void LoadingSceneController_OnCloseSceneEvent()
    {
        // Ends the endless loops (spinning circles, score swing) when the scene closes.
        StopAllCoroutines();

        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    /// <summary>
    /// Start is called just before any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
        // World rotations are captured here, while HidePopup writes them back as local rotations.
        startSpinningRotationValue = spinning.transform.rotation;
        startScoreRotationValue = yourScore.transform.rotation;
        // Buttons start collapsed and only grow in ButtonsAnimation.
        nextButton.transform.localScale = startVector3;
        songListButton.transform.localScale = startVector3;
        repeatButton.transform.localScale = startVector3;
        
        numbersStartPosition = number4.transform.localPosition.y;
        numbersHeight = number4.GetComponent<Text>().preferredHeight - numberHeight;
        // Splits the strip into 11 equal rows. Example: numbersHeight 440 gives numberHeight 40,
        // so digit 3 rests 120 units above the start.
        numberHeight = numbersHeight / 11f;
    }
    #endregion
    #region Coroutine
    /// <summary>
    /// Restarts the strips one by one, with delays of 0.01, 0.03 and 0.06 seconds between them.
    /// </summary>
    IEnumerator EnableNumbersSpinning()
    {
        couNumber1 = true;
        yield return new WaitForSeconds(0.01f);
        couNumber2 = true;
        yield return new WaitForSeconds(0.03f);
        couNumber3 = true;
        yield return new WaitForSeconds(0.06f);
        couNumber4 = true;
    }

    /// <summary>
    /// Loops once per frame until all four flags are false: it wraps strips that passed the top,
    /// rolls those still flagged, then checks whether to exit.
    /// </summary>
    IEnumerator OnlyNumberAnimation(int targetNumber4, int targetNumber3, int targetNumber2, int targetNumber1)
    {

        StartCoroutine(EnableNumbersSpinning());

        bool exit = false;
        while (!exit)
        {
            yield return new WaitForEndOfFrame();

            helperVect.y = numbersStartPosition;
            if (number4.transform.localPosition.y > numbersStartPosition + numbersHeight)
            {
                helperVect.x = number4.transform.localPosition.x;
                number4.transform.localPosition = helperVect;
            }
            if (number3.transform.localPosition.y > numbersStartPosition + numbersHeight)
            {
                helperVect.x = number3.transform.localPosition.x;
                number3.transform.localPosition = helperVect;
            }
            if (number2.transform.localPosition.y > numbersStartPosition + numbersHeight)
            {
                helperVect.x = number2.transform.localPosition.x;
                number2.transform.localPosition = helperVect;
            }
            if (number1.transform.localPosition.y > numbersStartPosition + numbersHeight)
            {
                helperVect.x = number1.transform.localPosition.x;
                number1.transform.localPosition = helperVect;
            }
            if (couNumber4)
                number4.transform.localPosition += helperJumps;
            if (couNumber3)
                number3.transform.localPosition += helperJumps;
            if (couNumber2)
                number2.transform.localPosition += helperJumps;
            if (couNumber1)
                number1.transform.localPosition += helperJumps;

            // Each stop coroutine counts frame time up to its delay, then clears its strip's flag
            // and places the strip exactly on its digit with no bounce.
            StartCoroutine(StopFourhtNumber(0.4f, targetNumber4));
            StartCoroutine(StopThirdNumber(0.5f, targetNumber3));
            StartCoroutine(StopSecondNumber(0.6f, targetNumber2));
            StartCoroutine(StopFirstNumber(0.7f, targetNumber1));

            if (!couNumber1 && !couNumber2 && !couNumber3 && !couNumber4)
                exit = true;
        }
    }

    /// <summary>
    /// Accumulates Time.deltaTime once per end of frame until waitTime has passed, then stops
    /// number4.
    /// </summary>
    IEnumerator StopFourhtNumber(float waitTime, float targetNumber)
    {
		float time = 0f;
		while (time < waitTime) {
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
        couNumber4 = false;
        helper = number4.transform.localPosition;
        // Example: targetNumber 7 with numberHeight 40 puts the strip 280 units above
        // numbersStartPosition.
        helper.y = numbersStartPosition + (targetNumber * numberHeight);
        number4.transform.localPosition = helper;
    }

    IEnumerator StopThirdNumber(float waitTime, float targetNumber)
    {
		float time = 0f;
		while (time < waitTime) {
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
        couNumber3 = false;
        helper = number3.transform.localPosition;
        helper.y = numbersStartPosition + (targetNumber * numberHeight);
        number3.transform.localPosition = helper;
    }

    IEnumerator StopSecondNumber(float waitTime, float targetNumber)
    {
		float time = 0f;
		while (time < waitTime) {
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
        couNumber2 = false;
        helper = number2.transform.localPosition;
        helper.y = numbersStartPosition + (targetNumber * numberHeight);
        number2.transform.localPosition = helper;
    }

    IEnumerator StopFirstNumber(float waitTime, float targetNumber)
    {
		float time = 0f;
		while (time < waitTime) {
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
        couNumber1 = false;
        helper = number1.transform.localPosition;
        helper.y = numbersStartPosition + (targetNumber * numberHeight);
        number1.transform.localPosition = helper;
    }

    /// <summary>
    /// Runs one frame per call and starts a fresh copy of itself while any strip is still flagged,
    /// so number3 to number1 roll 40 units per frame until their stop turn.
    /// </summary>
    IEnumerator NumbersAnimation(int targetNumber4, int targetNumber3, int targetNumber2, int targetNumber1)
    {
        yield return 0;
        if (number4.transform.localPosition.y > numbersStartPosition + numbersHeight)
        {
            helperVect.x = number4.transform.localPosition.x;
            helperVect.y = numbersStartPosition;
            helperVect.z = 1f;
            number4.transform.localPosition = helperVect;
        }
        if (number3.transform.localPosition.y > numbersStartPosition + numbersHeight)
        {
            helperVect.x = number3.transform.localPosition.x;
            helperVect.y = numbersStartPosition;
            helperVect.z = 1f;
            number3.transform.localPosition = helperVect;
        }
        if (number2.transform.localPosition.y > numbersStartPosition + numbersHeight)
        {
            helperVect.x = number2.transform.localPosition.x;
            helperVect.y = numbersStartPosition;
            helperVect.z = 1f;
            number2.transform.localPosition = helperVect;
        }
        if (number1.transform.localPosition.y > numbersStartPosition + numbersHeight)
        {
            helperVect.x = number1.transform.localPosition.x;
            helperVect.y = numbersStartPosition;
            helperVect.z = 1f;
            number1.transform.localPosition = helperVect;
        }
        if (couNumber4)
            number4.transform.localPosition += helperJumps;
        if (couNumber3)
            number3.transform.localPosition += helperJumps;
        if (couNumber2)
            number2.transform.localPosition += helperJumps;
        if (couNumber1)
            number1.transform.localPosition += helperJumps;

        // Only true on the first pass: number4 is taken out of the free roll right away, reset to
        // the rest y and handed to Number4LastAnimation.
        if (couNumber4)
        {
            couNumber4 = false;
            helperVect.x = number4.transform.localPosition.x;
            helperVect.y = numbersStartPosition;
            helperVect.z = 0f;
            number4.transform.localPosition = helperVect;
            StartCoroutine(Number4LastAnimation(targetNumber4, targetNumber3, targetNumber2, targetNumber1));
        }

        if (couNumber4 || couNumber3 || couNumber2 || couNumber1)
            StartCoroutine(NumbersAnimation( targetNumber4, targetNumber3, targetNumber2, targetNumber1));
    }

    /// <summary>
    /// Climbs number4 by numbersJumps per frame until it reaches its digit row. Because the step is
    /// 40, it can stop up to 40 units past the row, and the bounce brings it back.
    /// </summary>
    IEnumerator Number4LastAnimation(int targetNumber4, int targetNumber3, int targetNumber2, int targetNumber1)
    {
        yield return 0;
        if (number4.transform.localPosition.y < numbersStartPosition + (targetNumber4 * numberHeight))
        {
            helperVect.x = 0;
            helperVect.y = numbersJumps;
            helperVect.z = 0;
            number4.transform.localPosition += helperVect;
            StartCoroutine(Number4LastAnimation(targetNumber4, targetNumber3, targetNumber2, targetNumber1));
        }
        else
        {
            // Reflection counts its steps in licznik, so it starts from 0.
            licznik = 0;
            StartCoroutine(Reflection(number4.transform, targetNumber4));
            // After half a second the next strip is reset to the rest y and taken out of the free
            // roll for its own climb; the chain runs number4, number3, number2, number1.
            yield return new WaitForSeconds(0.5f);
            number3.transform.localPosition = new Vector3(number3.transform.localPosition.x, numbersStartPosition, 1f);
            couNumber3 = false;
            StartCoroutine(Number3LastAnimation(targetNumber3, targetNumber2, targetNumber1));
        }
    }

    IEnumerator Number3LastAnimation(int targetNumber3, int targetNumber2, int targetNumber1)
    {
        yield return 0;
        if (number3.transform.localPosition.y < numbersStartPosition + (targetNumber3 * numberHeight))
        {
            helperVect.x = 0;
            helperVect.y = numbersJumps;
            helperVect.z = 0;
            number3.transform.localPosition += helperVect;
            StartCoroutine(Number3LastAnimation(targetNumber3, targetNumber2, targetNumber1));
        }
        else
        {
            licznik2 = 0;
            StartCoroutine(ReflectionTwo(number3.transform, targetNumber3));
            yield return new WaitForSeconds(0.5f);
            number2.transform.localPosition = new Vector3(number2.transform.localPosition.x, numbersStartPosition, 1f);
            couNumber2 = false;
            StartCoroutine(Number2LastAnimation(targetNumber2, targetNumber1));
        }
    }

    IEnumerator Number2LastAnimation(int targetNumber2, int targetNumber1)
    {
        yield return 0;
        if (number2.transform.localPosition.y < numbersStartPosition + (targetNumber2 * numberHeight))
        {
            helperVect.x = 0;
            helperVect.y = numbersJumps;
            helperVect.z = 0;
            number2.transform.localPosition += helperVect;
            StartCoroutine(Number2LastAnimation(targetNumber2, targetNumber1));
        }
        else
        {
            licznik = 0;
            StartCoroutine(Reflection(number2.transform, targetNumber2));
            // Clearing this makes SpinningSmallAnimation switch from spinning to fading out.
            spinningSmallOn = false;
            yield return new WaitForSeconds(0.5f);
            number1.transform.localPosition = new Vector3(number1.transform.localPosition.x, numbersStartPosition, 1f);
            couNumber1 = false;
            StartCoroutine(Number1LastAnimation(targetNumber1));
        }
    }

    IEnumerator Number1LastAnimation(int targetNumber1)
    {
        yield return 0;
        if (number1.transform.localPosition.y < numbersStartPosition + (targetNumber1 * numberHeight))
        {
            helperVect.x = 0;
            helperVect.y = numbersJumps;
            helperVect.z = 0;
            number1.transform.localPosition += helperVect;
            StartCoroutine(Number1LastAnimation(targetNumber1));
        }
        else
        {
            // The bounce of number1 uses licznik2, like the bounce of number3.
            licznik2 = 0;
            StartCoroutine(ReflectionTwo(number1.transform, targetNumber1));
			yield return new WaitForSeconds(0.1f);
			// With a record, the crown shows first and the panel slides up 1.5 s later; otherwise
			// the score label animates and the panel slides up after 0.5 s.
			if (recordBeated)
			{
				StartCoroutine(ShowCrown());
				yield return new WaitForSeconds(1.5f);
				StartCoroutine(NumbersUP());
			}
			else
			{
				StartCoroutine(YourScoreAnimation());
				yield return new WaitForSeconds(0.5f);
				StartCoroutine(NumbersUP());
			}
        }
    }

    /// <summary>
    /// Shows the crown 0.2 s after it is called and starts the score label 0.8 s after that.
    /// </summary>
    IEnumerator ShowCrown()
    {
        yield return new WaitForSeconds(0.2f);
        crown.SetActive(true);
        StartCoroutine(ShowObject(crown));
        yield return new WaitForSeconds(0.8f);
        StartCoroutine(YourScoreAnimation());
    }

	/// <summary>
	/// Grows the scale 40% of the way to 1.5 each frame while y is at most 1.2, then hands off to
	/// Reduction. Example from 0.01: 0.606, 0.964, 1.178, 1.307, then the shrink starts.
	/// </summary>
	IEnumerator ShowObject(GameObject target)
	{
		yield return 0;
		if (target.transform.localScale.y <= 1.2)
		{
			helperVect.x = 1.5f;
			helperVect.y = 1.5f;
			helperVect.z = 1f;
			target.transform.localScale = Vector3.Lerp(target.transform.localScale, helperVect, 0.4f);
			StartCoroutine(ShowObject(target));
		}
		else StartCoroutine(Reduction(target));
	}

    /// <summary>
    /// Eases the scale 20% of the way to one each frame while y is above 1, producing a small
    /// overshoot-and-settle effect.
    /// </summary>
    IEnumerator Reduction(GameObject target)
    {
        yield return 0;
        if (target.transform.localScale.y > 1f)
        {
            target.transform.localScale = Vector3.Lerp(target.transform.localScale, Vector3.one, 0.2f);
            StartCoroutine(Reduction(target));
        }
    }

    /// <summary>
    /// Slides the score panel's y from where it is toward 0.9 over about half a second, using time
    /// / durationTime as the lerp fraction.
    /// </summary>
    IEnumerator NumbersUP()
    {
        Vector3 pos = scorePanel.transform.localPosition;
        Vector3 destPos = pos;
        destPos.y = 0.9f;
        float time = 0f;
        float durationTime = 0.5f;
        while (time <= durationTime)
        {
            scorePanel.transform.localPosition = Vector3.Lerp( pos, destPos, time /durationTime);
            time += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Rotates the score label for half a second, then ends the big circle's fast spin and starts
    /// the label swing and the buttons.
    /// </summary>
    IEnumerator YourScoreAnimation()
    {
        yield return 0;
        Quaternion quaterion = new Quaternion(yourScore.transform.rotation.x, yourScore.transform.rotation.y, yourScore.transform.rotation.z, 0f);
        Quaternion destinationQuaterion = quaterion;
        destinationQuaterion.y = 0f;
        float time = 0f;
        while (time <= 0.5f)
        {
            yourScore.transform.rotation = Quaternion.Lerp(quaterion, destinationQuaterion, time / 1f);
            time += Time.deltaTime;
            yield return null;
        }
        // From here SpinningAnimation sways instead of spinning; licznik is reset for
        // YourScoreJumping.
        spinningAnimation = false;
        licznik = 0;
        StartCoroutine(YourScoreJumping());
        StartCoroutine(ButtonsAnimation());
    }

    /// <summary>
    /// Every 0.05 s the label turns by 0.2 degrees around z. From licznik 0 it goes up 9 steps
    /// (+1.8 degrees), then down 22 steps to licznik -13, then up 22 steps, and so on. It swings
    /// between -2.6 and +1.8 degrees from where it started until the coroutines are stopped.
    /// </summary>
    IEnumerator YourScoreJumping()
    {
        yield return new WaitForSeconds(0.05f);
        helperVect.x = 0f;
        helperVect.y = 0f;
        helperVect.z = 1f;
        if (switchYourScoreJump)
        {
            yourScore.transform.Rotate(helperVect, 0.2f);
            licznik += 1;
            if (licznik > 8)
            {
                switchYourScoreJump = false;
            }
        }
        else
        {
            yourScore.transform.Rotate(helperVect, -0.2f);
            licznik -= 1;
            if (licznik < -12)
            {
                switchYourScoreJump = true;
            }
        }
        StartCoroutine(YourScoreJumping());
    }

    /// <summary>
    /// Grows the three buttons 0.1 s apart and turns on the fireworks 0.2 s after the last one.
    /// </summary>
    IEnumerator ButtonsAnimation()
    {
        StartCoroutine(ShowObject(repeatButton.gameObject));
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(ShowObject(nextButton.gameObject));
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(ShowObject(songListButton.gameObject));
        yield return new WaitForSeconds(0.2f);
        endfireworks.SetActive(true);
    }

    /// <summary>
    /// Bounce after a strip reaches its digit. For six steps, 0.01 s apart, it moves up 3 units (18
    /// in total). After that it moves down 1 unit per step until y is at or below the digit row.
    /// </summary>
    IEnumerator Reflection(Transform target, int targetNumber)
    {
        yield return new WaitForSeconds(0.01f);
        if (licznik < 6)
        {
            helperVect.x = 0f;
            helperVect.y = 3f;
            helperVect.z = 0f;
            target.localPosition += helperVect;
            StartCoroutine(Reflection(target, targetNumber));
        }
        else if (target.localPosition.y > numbersStartPosition + (targetNumber * numberHeight))
        {
            helperVect.x = 0f;
            helperVect.y = 1f;
            helperVect.z = 0f;
            target.localPosition -= helperVect;
            StartCoroutine(Reflection(target, targetNumber));
        }
        // The copy started above is still waiting, so this increment always lands before it checks
        // licznik.
        licznik += 1;
    }

    /// <summary>
    /// Same bounce as Reflection, counted in licznik2 so it does not share a counter with the
    /// number4 and number2 bounces.
    /// </summary>
    IEnumerator ReflectionTwo(Transform target, int targetNumber)
    {
        yield return new WaitForSeconds(0.01f);
        if (licznik2 < 6)
        {
            helperVect.x = 0f;
            helperVect.y = 3f;
            helperVect.z = 0f;
            target.localPosition += helperVect;
            StartCoroutine(ReflectionTwo(target, targetNumber));
        }
        else if (target.localPosition.y > numbersStartPosition + (targetNumber * numberHeight))
        {
            helperVect.x = 0f;
            helperVect.y = 1f;
            helperVect.z = 0f;
            target.localPosition -= helperVect;
            StartCoroutine(ReflectionTwo(target, targetNumber));
        }
        licznik2 += 1;
    }

    /// <summary>
    /// Every 0.05 s turns the small circle by -13 degrees. After spinningSmallOn is cleared, each
    /// step also lowers alpha by 0.03 and repeats while alpha is above 0, which takes about 34
    /// steps starting from 1. Then the coroutine stops.
    /// </summary>
    IEnumerator SpinningSmallAnimation()
    {
        yield return new WaitForSeconds(0.05f);
        helperVect.x = 0f;
        helperVect.y = 0f;
        helperVect.z = 1f;
        spinningSmall.transform.Rotate(helperVect, -13f);
        if (spinningSmallOn)
        {
            StartCoroutine(SpinningSmallAnimation());
        }
        else if (spinningSmallSprite.color.a > 0f)
        {
            spinningSmallSprite.color -= new Color(0f, 0f, 0f, 0.03f);
            StartCoroutine(SpinningSmallAnimation());
        }
    }

    /// <summary>
    /// Never ends by itself; only StopAllCoroutines in HidePopup or the scene-close handler stops
    /// it.
    /// </summary>
    IEnumerator SpinningAnimation()
    {
        yield return new WaitForSeconds(0.05f);
        helperVect.x = 0f;
        helperVect.y = 0f;
        helperVect.z = 1f;
        if (spinningAnimation)
        {
            spinning.transform.Rotate(helperVect, 13f);
        }
        else if (switchSpinningAnimation)
        {
            // Sways 0.5 degrees per 0.05 s step. From licznik2 0 it turns 16 steps (+8 degrees)
            // before reversing, then 31 steps back to -16, and so on. The starting licznik2 is
            // whatever ReflectionTwo left there.
            spinning.transform.Rotate(helperVect, 0.5f);
            licznik2 += 1;
            if (licznik2 > 15)
            {
                switchSpinningAnimation = false;
            }
        }
        else
        {
            spinning.transform.Rotate(helperVect, -0.5f);
            licznik2 -= 1;
            if (licznik2 < -15)
            {
                switchSpinningAnimation = true;
            }
        }
        StartCoroutine(SpinningAnimation());
    }
    #endregion
}

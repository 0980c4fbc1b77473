/*
 * Runs an on-screen metronome panel: it finds its buttons, sliders and labels by child path, hooks
 * their release events in Awake, and unhooks them when the loading scene controller raises its
 * static close event. Tempo, volume, meter and click sound come from MetronomeManagerScript
 * settings, or from the chosen song in Learn and Career modes, and each change is saved back
 * through SaveSettings. Playback is timed on AudioSettings.dspTime: Play queues eight beats on
 * eight audio sources, then the Tick coroutine queues one more beat seven intervals ahead each
 * time dspTime passes nextTime. Reload restarts that schedule whenever tempo, meter or sound
 * changes. Opening and closing the panel, its dark background, the close button and the draggable
 * minimized metronomOFF icon run as chains of per-frame scaling coroutines, with flags such as
 * allowToMetronomeShow, allowToCloseClick and metronome.metOFFmove blocking input while they run.
 */
using UnityEngine;
using Torvotor.GUI;
using Torvotor.Audio;
using UnityEngine.UI;
using Torvotor.Midi;
using System.Collections;
using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine.Analytics;

public class MetronomeGUIController : MonoBehaviour 
{
	#region Enums
	/// <summary>
	/// Tells SliderDoubleTap and SliderChange which slider a gesture's DoubleTap_LongPressScript
	/// acts on.
	/// </summary>
	public enum SliderValuesTypes
	{
		tempo = 0,
		volume = 1
	}

	/// <summary>
	/// Tells those handlers whether to move the slider toward its maximum (up) or its minimum
	/// (down).
	/// </summary>
	public enum Directions
	{
		down = 0,
		up = 1
	}
	#endregion

	#region Metronome GUI

    /// <summary>
    /// Every button property runs FindChild and GetComponent on each access and caches nothing, and
    /// the paths are relative to this transform. Renaming or moving a child in the hierarchy breaks
    /// the lookup the first time Awake uses it.
    /// </summary>
    private GUIButton tapButton
    {
        get { return transform.FindChild("TapVolume_Side/tap_button").GetComponent<GUIButton>(); }
    }

    private GUIButton arrowDownTempoButton
    {
        get { return transform.FindChild("TapVolume_Side/SliderTempo/arrow_down").GetComponent<GUIButton>(); }
    }

    private GUIButton arrowUpTempoButton
    {
        get { return transform.FindChild("TapVolume_Side/SliderTempo/arrow_up").GetComponent<GUIButton>(); }
    }

    private GUIButton minusButton
    {
        get { return transform.FindChild("TapVolume_Side/SliderVolume/minus").GetComponent<GUIButton>(); }
    }

    private GUIButton plusButton
    {
        get { return transform.FindChild("TapVolume_Side/SliderVolume/plus").GetComponent<GUIButton>(); }
    }

    private GUIButton frameMetrumDownButton
    {
        get { return transform.FindChild("MeterPlay_Side/Meter/frame_metrumDown").GetComponent<GUIButton>(); }
    }

    private GUIButton frameMetrumUpButton
    {
        get { return transform.FindChild("MeterPlay_Side/Meter/frame_metrumUp").GetComponent<GUIButton>(); }
    }

    private GUIButton arrowDownMetrumDownButton
    {
        get { return transform.FindChild("MeterPlay_Side/Meter/arrow_down_metrumDown").GetComponent<GUIButton>(); }
    }

    private GUIButton arrowUpMetrumDownButton
    {
        get { return transform.FindChild("MeterPlay_Side/Meter/arrow_up_metrumDown").GetComponent<GUIButton>(); }
    }

    private GUIButton arrowDownMetrumUpButton
    {
        get { return transform.FindChild("MeterPlay_Side/Meter/arrow_down_metrumUp").GetComponent<GUIButton>(); }
    }

    private GUIButton arrowUpMetrumUpButton
    {
        get { return transform.FindChild("MeterPlay_Side/Meter/arrow_up_metrumUp").GetComponent<GUIButton>(); }
    }

    private GUIButton changeMusicMetronomeButton
    {
        get { return transform.FindChild("MeterPlay_Side/ChangeMusic/changeMusic0").GetComponent<GUIButton>(); }
    }

    private GUIButton changeMusicBellButton
    {
        get { return transform.FindChild("MeterPlay_Side/ChangeMusic/changeMusic1").GetComponent<GUIButton>(); }
    }


    private GUIButton changeMusicWoodButton
    {
        get { return transform.FindChild("MeterPlay_Side/ChangeMusic/changeMusic2").GetComponent<GUIButton>(); }
    }

    private GUIButton playButton
    {
        get { return transform.FindChild("MeterPlay_Side/play").GetComponent<GUIButton>(); }
    }

    /// <summary>
    /// The play checkbox sits on the same object as the play button.
    /// </summary>
    private GUICheckBox playCheeckBox
    {
        get { return playButton.GetComponent<GUICheckBox>(); }
    }

    /// <summary>
    /// Unlike the other buttons, metronomeOFF and close are looked up as siblings under the parent
    /// transform.
    /// </summary>
    private GUIButton metronomeOFFButton
    {
        get { return transform.parent.FindChild("metronomeOFF").GetComponent<GUIButton>(); }
    }

    private GUIButton closeButton
    {
        get { return transform.parent.FindChild("close").GetComponent<GUIButton>(); }
    }

	#endregion

	#region Foundation

	/// <summary>
	/// i is a loop index shared by several methods. track is the audio source Tick fills next
	/// (0–7), beatsCounter is the beat's position in the bar, and tapCounter counts taps since the
	/// last tap-tempo reset.
	/// </summary>
	int i, j, track, tempo, beatsCounter, tempoNameFlag, tapCounter;
	/// <summary>
	/// Update sets additionalCounter to the number of beats since the last Play. Play adds it into
	/// additionalCounter2, so a restart continues from the same position in the bar (modulo
	/// metrumUp).
	/// </summary>
	int additionalCounter, additionalCounter2;
	/// <summary>
	/// clickOne and clickTwo are alternating dspTime stamps of tap-button presses. delay is the gap
	/// between the last two presses, and delayFinal is the average of the stored gaps.
	/// </summary>
	double delayFinal, clickOne, clickTwo, delay;
	public bool isPlaying;
	bool coroutineSliderOnOff, meteromeMov, PanMetOFF, allowToCloseClick, allowToMetronomeShow, metronomeIsOpen;
	/// <summary>
	/// While firstTap is true, the next tap only starts timing. allowToChangeTempo limits restarts
	/// during slider drags to one per 0.5 s.
	/// </summary>
	bool firstTap = true, whichClick = true, allowToChangeTempo = true;
	/// <summary>
	/// interval is the number of seconds per beat (60 / tempo). nextTime is the dspTime of the next
	/// beat Tick must account for, and startTime is the dspTime at the last Play. The double
	/// dspTime is stored as float.
	/// </summary>
	float interval, nextTime, startTime;
	/// <summary>
	/// Indexed 0–9 by SliderTempoChange through tempoNameFlag 1–10.
	/// </summary>
	string[] tempoNames = new string[] {"Larghissimo ", "Grave", "Lento", "Larghetto", "Adagio", "Andante", "Moderato", "Allegro", "Presto", "Prestissimo"};
	Metronome metronome;
	MetronomeSettings settings;
	IEnumerator coroutineSliderChange;
	IEnumerator coroutineMeternomeMove;
	IEnumerator objectSmoothDampCorountine;
	/// <summary>
	/// soundOfMet is the normal click. akcentMocny is played on beat 0 of each bar, and akcentSlaby
	/// on beat 2 or 3 for some meters. aktualnieGrany holds the sound picked for the beat being
	/// scheduled.
	/// </summary>
	Torvotor.Audio.SoundNames soundOfMet, akcentMocny, akcentSlaby, aktualnieGrany;
	/// <summary>
	/// Eight sources let up to eight queued clicks overlap. Tick cycles track through them, so a
	/// source is reused only after its earlier click has played.
	/// </summary>
	Torvotor.Audio.AudioSourceNames[] audioTab = new Torvotor.Audio.AudioSourceNames[] { AudioSourceNames.MetronomAudioSource1,
																						AudioSourceNames.MetronomAudioSource2, 
																						AudioSourceNames.MetronomAudioSource3, 
																						AudioSourceNames.MetronomAudioSource4, 
																						AudioSourceNames.MetronomAudioSource5,
																						AudioSourceNames.MetronomAudioSource6, 
																						AudioSourceNames.MetronomAudioSource7, 
																						AudioSourceNames.MetronomAudioSource8};
	/// <summary>
	/// Tempo that LoadSettings uses in Learn and Career modes instead of the saved tempo.
	/// </summary>
	int DEFAULT_LEARNING_TEMPO = 120;

	/// <summary>
	/// Holds the tap gaps as boxed doubles. It is cleared whenever a gap exceeds 2 seconds.
	/// </summary>
	ArrayList tapTab = new ArrayList();
	#endregion

	#region Adding UI components

	Torvotor.Audio.AudioManager audioManager;
	Slider sliderVolume;
    Slider sliderTempo;
	Text tempoTxt, metrumUpTxt, metrumDownTxt, tempoNameTxt, metrum5Txt;
	Vector3 metOFFposition;

	#endregion

	#region Setting metrum
	/// <summary>
	/// metrumUp is the number of beats per bar used for accents. metrumCounter is the selector
	/// index 1–6 that MetrumSwitch maps to metrumUp. metrumDown is the shown denominator, which the
	/// button handlers keep at 4 or 8.
	/// </summary>
	int metrumUp = 2;
	int metrumDown = 4;
	int metrumCounter = 1;

	#endregion

	#region Getters and setters

	public bool MetronomeIsOpen
	{
		get{ return metronomeIsOpen; }
	}

	/// <summary>
	/// Other code sets this to let the minimized icon reopen the panel. It is also cleared here
	/// while the panel opens.
	/// </summary>
	public bool AllowToMetronomeShow
	{
		set { allowToMetronomeShow = value; }
		get { return allowToMetronomeShow; }
	}

	#endregion

	/// <summary>
	/// Coroutine to change slider value after long press
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	public void SliderLongPressed(object sender, EventArgs e)
	{
		// The gesture's DoubleTap_LongPressScript supplies the slider and the direction.
		// SliderChange then steps the value every frame until SliderReleased stops the stored
		// enumerator. coroutineSliderOnOff stays true after the first long press.
		Gesture g = sender as Gesture;
		if(g)
		{
			DoubleTap_LongPressScript script = g.GetComponent<DoubleTap_LongPressScript>();

			coroutineSliderChange = SliderChange(script);
			coroutineSliderOnOff = true;
			StartCoroutine(coroutineSliderChange);
		}
	}

	/// <summary>
	/// Hides metronome
	/// </summary>
	public void MetronomeHide()
	{
		// Reopening is allowed again at once. With metronomeOnSettings set, MetHide(true) later
		// deactivates the Metronome object. Otherwise the panel only shrinks, and the icon is
		// brought back at the close button's spot and moved to its saved position.
		// WaitForMetOFFHide is started directly only when the user has moved the icon before, but
		// MetOFFShow (started by CloseHide) also starts it.
		allowToMetronomeShow = true;

		metronomeIsOpen = false;
		if(settings.metronomeOnSettings)
		{
			StartCoroutine(MetHide(true));
		}
		else
		{
            if (!settings.beforemetOFFtap)
            {
                StartCoroutine(WaitForMetOFFHide());
            }
			
			// Keeps the icon's own z and moves it to the close button's x and y, so the icon
			// appears where the close button was.
			metronome.metronomOFF.localPosition = new Vector3(metronome.closeSide.localPosition.x, metronome.closeSide.localPosition.y, metronome.metronomOFF.localPosition.z);
			StartCoroutine(MetHide(false));
		}
		StartCoroutine(BackgroundHide());
		StartCoroutine(CloseHide());
	}

	/// <summary>
	/// Stops the slider change started by a long press
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
    public void SliderReleased(object sender, EventArgs e)
    {
        // Only the last enumerator stored by SliderLongPressed can be stopped here.
        if (coroutineSliderOnOff)
        {
            StopCoroutine(coroutineSliderChange);
        }
    }

	/// <summary>
	/// Coroutine to change slider value after double tap
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	public void SliderDoubleTap(object sender, EventArgs e)
	{
		Gesture g = sender as Gesture;
		if(g)
		{
			DoubleTap_LongPressScript script = g.GetComponent<DoubleTap_LongPressScript>();

			if (script)
			{
				// A double tap jumps the slider straight to its limit in the script's direction.
				switch(script.type)
				{
				case SliderValuesTypes.tempo:
					if (script.direction == Directions.up)
						sliderTempo.value = sliderTempo.maxValue;
					else
						sliderTempo.value = sliderTempo.minValue;
					break;
				case SliderValuesTypes.volume:
					if (script.direction == Directions.up)
						sliderVolume.value = sliderVolume.maxValue;
					else
						sliderVolume.value = sliderVolume.minValue;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Calling metronome to stop moving
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	public void MetOFFReleased(object sender, EventArgs e)
	{
		// Three outcomes after a press on the icon. A pan snaps the icon to the nearest screen
		// edge. A press that never moved opens the panel. Any other release only resets the flags
		// below.
		if(allowToMetronomeShow)
		{
			if(meteromeMov)
				StopCoroutine(coroutineMeternomeMove);

			if(PanMetOFF)
			{
				// Undoes the 0.2 enlargement applied in MetOFFLongPressed.
				metronome.metronomOFF.localScale -= new Vector3(0.2f, 0.2f);

				// outsideScene is true when the icon is within 0.8 × locScale of any screen edge,
				// or past it. In that case the snap target is the edge itself. Otherwise the
				// target is inset by 0.8 × locScale.
				if(metronome.metronomOFF.position.x > Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - (0.8f*metronome.locScale)
				   || metronome.metronomOFF.position.x < Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).x  + (0.8f * metronome.locScale)
				   || metronome.metronomOFF.position.y < Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).y + (0.8f  * metronome.locScale)
				   || metronome.metronomOFF.position.y > Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y - (0.8f  * metronome.locScale))
				    metronome.outsideScene = true;
				else
					metronome.outsideScene = false;
				
                // Compares the icon's distance to the left/right edges with its distance to the
                // top/bottom edges. For example, with half-width 5, half-height 3 and the icon at
                // (1, 2): 5−1=4 ≥ 3−2=1, so the icon snaps vertically, to the top because y > 0.
                if(Mathf.Abs(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - Camera.main.transform.localPosition.x) - Mathf.Abs(metronome.metronomOFF.localPosition.x)
					>= Mathf.Abs(Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y) - Camera.main.transform.localPosition.y - Mathf.Abs(metronome.metronomOFF.localPosition.y))
						{
                            // The sign of y picks the top or the bottom edge. These calls pass a y
                            // target with false as the last argument.
                            if (metronome.metronomOFF.localPosition.y > 0)
                            {
                                if (metronome.outsideScene)
							{
                                objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y, false);
							}
							else
							{
                                objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y - (0.8f * metronome.locScale), false);
							}

                            StartCoroutine(objectSmoothDampCorountine);
                        }
                        else
                        {
                            if (metronome.outsideScene)
							{
                                objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).y, false);
							}
							else
							{
                                objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).y  + (0.8f * metronome.locScale), false);
							}

                            StartCoroutine(objectSmoothDampCorountine);
                        }
                    }
                    else
                    {
                        // The sign of x picks the right or the left edge. These calls pass an x
                        // target with true as the last argument.
                        if(metronome.metronomOFF.localPosition.x > 0)
						{
                            if (metronome.outsideScene)
							{
                                objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x, true);
							}
							else
							{
                                objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - (0.8f * metronome.locScale), true);
							}

                            StartCoroutine(objectSmoothDampCorountine);
						}
                        else
                        {
                            if (metronome.outsideScene)
							{
                                objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).x, true);
							}
							else
							{
                                objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).x + (0.8f * metronome.locScale), true);
							}

                            StartCoroutine(objectSmoothDampCorountine);
						}
					}
			}
			else if(!metronome.metOFFmove)
			{
                // A tap without a drag opens the panel. Icon input is blocked until MetronomeHide
                // or WaitForMetOFFHide allows it again.
                allowToMetronomeShow = false;

                metronome.metronomOFF.localScale -= new Vector3(0.2f, 0.2f);
				// Puts the icon back at the position recorded when the long press began, and saves
				// that as oldmetOFFposition, where later hide animations return it.
				if(metronome.metronomOFF.localPosition != metronome.tmpMetOFFPosition)
					metronome.metronomOFF.localPosition = metronome.tmpMetOFFPosition;
				settings.oldmetOFFposition = metronome.metronomOFF.localPosition;
				MetronomeManagerScript.Instance.SaveSettings();

				// Outside FreeStyle mode, a song that is playing is paused while the panel is
				// open. MetOFFShow can resume it after the panel closes.
				if(GameController.GMode != GameController.GameMode.FreeStyle) 
				{
					if (FindObjectOfType<MidiPlayer>() != null) 
					{
						if (FindObjectOfType<MidiPlayer>().IsPlaying)
						{
							FindObjectOfType<MidiPlayer>().Pause();
							FindObjectOfType<GameController>().PauseSong();
						}
					}
				}
				MetronomeShow();

				// Sets the checkbox from isPlaying the same way the start of Play does.
				if(isPlaying)
					playCheeckBox.IsChecked = false;
				else
					playCheeckBox.IsChecked = true;
			}
            // metOFFmove is left true here. Within this class, MetHide(true), MetOFFShow and
            // MetOFFHide clear it, and MetOFFLongPressed ignores presses while it is set.
            PanMetOFF = false;
            metronome.metOFFmove = true;
			meteromeMov = false;
		}
	}

	/// <summary>
	/// Calling coroutine to move metronome
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	public void MetOFFLongPressed(object sender, EventArgs e)
	{
		// A long press starts dragging the icon, unless an icon animation still holds metOFFmove.
		if(allowToMetronomeShow)
		{
			Gesture g = sender as Gesture;
			if(g && !metronome.metOFFmove)
			{
				// Records the start position so a release without a pan can restore it.
				metronome.tmpMetOFFPosition = metronome.metronomOFF.localPosition;

				MetOFF_LongPressScript script = g.GetComponent<MetOFF_LongPressScript>();

				coroutineMeternomeMove = MeternomeMove(script);
				StartCoroutine(coroutineMeternomeMove);
				// The icon is drawn 0.2 larger while it is held.
				metronome.metronomOFF.localScale += new Vector3(0.2f, 0.2f);
				meteromeMov = true;

				// Once the user has moved the icon, MetOFFShow stops overwriting the saved
				// position with the close button's position.
				settings.beforemetOFFtap = false;
				MetronomeManagerScript.Instance.SaveSettings();
			}
		}
	}

    /// <summary>
    /// Marks the press as a pan, so MetOFFReleased snaps the icon to an edge instead of opening the
    /// panel.
    /// </summary>
    public void MetOFFPanned(object sender, EventArgs e)
    {
        if (allowToMetronomeShow)
        {
            PanMetOFF = true;
            metronome.metOFFmove = true;
        }
    }
    #region Set tempo

    /// <summary>
    /// Writes the slider only when the value differs.
    /// </summary>
    public void SetTempo(float value)
    {
        if (value != sliderTempo.value)
            sliderTempo.value = value;
    }

    #endregion

    /// <summary>
    /// Refreshes both meter labels and saves. Callers must write the settings fields before calling
    /// this.
    /// </summary>
    void ChangeandSaveMetrum()
	{
		metrumUpTxt.text = metrumUp.ToString();
		metrumDownTxt.text = metrumDown.ToString();
		MetronomeManagerScript.Instance.SaveSettings();
	}

	/// <summary>
	/// Change tempo value
	/// </summary>
	public void SliderTempoChange()
	{
		// Any tempo change restarts tap-tempo timing.
		firstTap = true;
		tempo = (int)sliderTempo.value;
        settings.metronomeTempo = tempo;
        MetronomeManagerScript.Instance.SaveSettings();

        // While playing, restarts happen at most once per 0.5 s. WaitForTempoChange reopens the
        // gate, and TempoCheck restarts again if the tempo moved during that wait, so the final
        // slider value is the one heard.
        if(isPlaying)
			if(allowToChangeTempo)
			{
				allowToChangeTempo = false;
				StartCoroutine(WaitForTempoChange());
				StartCoroutine(TempoCheck());

				Reload(false);
			}

		tempoTxt.text = tempo.ToString();

		// For example, tempo 100 gives flag 6 and the label "Andante". A tempo of 0 or below
		// matches no range, so the previous name stays.
		if(tempo >= 1 && tempo <= 24)
			tempoNameFlag = 1;
		else if(tempo >= 25 && tempo <= 45)
			tempoNameFlag = 2;
		else if(tempo >= 46 && tempo <= 60)
			tempoNameFlag = 3;
		else if(tempo >= 61 && tempo <= 66)
			tempoNameFlag = 4;
		else if(tempo >= 67 && tempo <= 76)
			tempoNameFlag = 5;
		else if(tempo >= 77 && tempo <= 108)
			tempoNameFlag = 6;
		else if(tempo >= 109 && tempo <= 120)
			tempoNameFlag = 7;
		else if(tempo >= 121 && tempo <= 168)
			tempoNameFlag = 8;
		else if(tempo >= 169 && tempo <= 200)
			tempoNameFlag = 9;
		else if(tempo > 200)
			tempoNameFlag = 10;

		switch(tempoNameFlag)
		{
		case 1:
			tempoNameTxt.text = tempoNames[0];
			break;
		case 2:
			tempoNameTxt.text = tempoNames[1];
			break;
		case 3:
			tempoNameTxt.text = tempoNames[2];
			break;
		case 4:
			tempoNameTxt.text = tempoNames[3];
			break;
		case 5:
			tempoNameTxt.text = tempoNames[4];
			break;
		case 6:
			tempoNameTxt.text = tempoNames[5];
			break;
		case 7:
			tempoNameTxt.text = tempoNames[6];
			break;
		case 8:
			tempoNameTxt.text = tempoNames[7];
			break;
		case 9:
			tempoNameTxt.text = tempoNames[8];
			break;
		case 10:
			tempoNameTxt.text = tempoNames[9];
			break;
		}
	}

	/// <summary>
	/// Change volume value
	/// </summary>
	public void SliderVolumeChange()
	{
		// The volume is applied to all eight sources, so every queued click uses it.
		for(i=0; i < audioTab.Length; i++)
			audioManager.GetAudioSource(audioTab[i]).volume = sliderVolume.value;
		settings.metronomeVolume = sliderVolume.value;
		MetronomeManagerScript.Instance.SaveSettings();
	}

	/// <summary>
	/// Save sound name.
	/// </summary>
	public void SaveSoundName()
	{
		// Stored as 0, 1 or 2, the codes LoadSettings reads back. This method changes the settings
		// object but does not call SaveSettings itself.
		if(soundOfMet == Torvotor.Audio.SoundNames.ClassMet)
			settings.metronomeWhichSound = 0;
		else if(soundOfMet == Torvotor.Audio.SoundNames.CowBell)
			settings.metronomeWhichSound = 1;
		else
			settings.metronomeWhichSound = 2;
	}

	/// <summary>
	/// Calls coroutine to open metronome
	/// </summary>
	public void MetronomeOnSettingsShow()
	{
		// The panel starts at MIN_SCALE with a fully transparent background, and the coroutines
		// grow the panel, background and close button together.
		metronome.backgroundCollider.SetActive(true);
		metronome.metronomeGUI.localScale = new Vector3(Metronome.MIN_SCALE, Metronome.MIN_SCALE, -1);
		metronome.backgroundSpriteRenderer.color = new Color(0.0f, 0.0f, 0.0f, 0);
		StartCoroutine(BackgroundShow());
		StartCoroutine(MetShowCoroutine());
		StartCoroutine(CloseShow());
	}

	/// <summary>
	/// Takes meter and tempo from the chosen song
	/// </summary>
	public void SetSongParameters()
	{
		// metrumUp is first set to numerator − 1, and MetrumSwitch then replaces it. For example,
		// 4/4 gives counter 3, and MetrumSwitch sets metrumUp to 4. A numerator above 7 gives a
		// counter with no case, so metrumUp stays numerator − 1.
		metrumDown = GameManager.Instance.ChoosenSong.MidiFile.Denominator;
		metrumUp = GameManager.Instance.ChoosenSong.MidiFile.Numerator - 1;
		metrumCounter = metrumUp;
		MetrumSwitch(metrumCounter);

		// The MIDI player's last tempo is truncated to an int.
		tempo = (int)FindObjectOfType<MidiPlayer>().LastBMP;
		sliderTempo.value = tempo;
	}

	/// <summary>
	/// Starts metronome playback
	/// </summary>
	/// <param name="pojedynczyDzwiek">Schedule only a single click.</param>
	public void Play(bool pojedynczyDzwiek)
	{
		// Sets the checkbox from isPlaying before isPlaying is forced true below.
		if(!isPlaying)
			playCheeckBox.IsChecked = true;
		else
			playCheeckBox.IsChecked = false;

		isPlaying = true;
		// Tick is started by name, so stopping it by name here ends any earlier Tick loop.
		StopCoroutine("Tick");
		startTime = (float)AudioSettings.dspTime;
		nextTime = (float)AudioSettings.dspTime;
		// For example, 120 bpm gives 0.5 s per beat.
		interval = 60f / tempo;
		// Continues the bar position across restarts. With metrumUp 4 and 6 beats already counted,
		// beatsCounter starts at 2.
		additionalCounter2 += additionalCounter;
		beatsCounter = additionalCounter2 % metrumUp;
		track = 0;
		firstTap = true;

		if(pojedynczyDzwiek)
		{
			// Beat 0 gets the strong accent. Beat 2 gets the secondary accent in 4-beat bars or
			// under selector 4 (2+3). Beat 3 gets it in 6-beat bars or under selector 5 (3+2). For
			// example, 5/4 with selector 5 accents beats 0 and 3.
			if(beatsCounter == metrumUp || beatsCounter == 0)
			{
				aktualnieGrany = akcentMocny;
				beatsCounter = 0;
			}
			else
			{
				if(beatsCounter == 2 && (metrumUp == 4 || metrumCounter == 4))
					aktualnieGrany = akcentSlaby;
				else if(beatsCounter == 3 && (metrumUp == 6 || metrumCounter == 5))
					aktualnieGrany = akcentSlaby;
				else
					aktualnieGrany = soundOfMet;
			}
			audioManager.PlayScheduled(audioTab[i], nextTime, aktualnieGrany);
			beatsCounter++;
			nextTime += interval;
		}
		else
		{
			// Queues the first eight beats, one per source, at nextTime + i × interval, then moves
			// nextTime on by one interval only. Tick later queues beat 8 at nextTime + 7 ×
			// interval, on source 0, whose beat 0 has already played.
			for(i=0; i < audioTab.Length; i++)
			{
				if(beatsCounter == metrumUp || beatsCounter == 0)
				{
					aktualnieGrany = akcentMocny;
					beatsCounter = 0;
				}
				else
				{
					if(beatsCounter == 2 && (metrumUp == 4 || metrumCounter == 4))
						aktualnieGrany = akcentSlaby;
					else if(beatsCounter == 3 && (metrumUp == 6 || metrumCounter == 5))
						aktualnieGrany = akcentSlaby;
					else
						aktualnieGrany = soundOfMet;
				}
				audioManager.PlayScheduled(audioTab[i], nextTime + interval * i, aktualnieGrany);
				beatsCounter++;
			}
			nextTime += interval;
			StartCoroutine("Tick");
		}
	}

	/// <summary>
	/// Learn and Career modes with a chosen song take the song's meter and the default tempo. Every
	/// other mode takes the saved tempo and meter.
	/// </summary>
	void LoadSettings()
	{
		if((GameController.GMode == GameController.GameMode.Learn || GameController.GMode == GameController.GameMode.Career)
			&& !ReferenceEquals(GameManager.Instance.ChoosenSong, null))
		{	
			metrumDown = GameManager.Instance.ChoosenSong.MidiFile.Denominator;
            // The beat selector is capped at 6. For example, 3/4 gives counter 2 (3 beats), and
            // 7/8 gives counter 6 (6 beats).
            metrumUp = GameManager.Instance.ChoosenSong.MidiFile.Numerator < 6 ? GameManager.Instance.ChoosenSong.MidiFile.Numerator - 1 : 6;
			metrumCounter = metrumUp;
			MetrumSwitch(metrumCounter);

			tempo = DEFAULT_LEARNING_TEMPO;
		}
		else
		{
			tempo = settings.metronomeTempo;
			metrumDown = settings.metronomeMetrumDown;
			metrumCounter = settings.metronomeMetrumUp;
			MetrumSwitch(metrumCounter);
		}
		sliderTempo.value = tempo;
		sliderVolume.value = settings.metronomeVolume;
		metrumUpTxt.text = metrumUp.ToString();
		metrumDownTxt.text = metrumDown.ToString();
		tempoTxt.text = tempo.ToString();

		for(i=0; i < audioTab.Length; i++)
			audioManager.GetAudioSource(audioTab[i]).volume = settings.metronomeVolume;

		// A scale of 1.3 marks the chosen sound button, and the ChangeMusic handlers read that
		// scale as "already selected". This branch does not reset the other two buttons.
		if(settings.metronomeWhichSound == 0)
		{
			soundOfMet = Torvotor.Audio.SoundNames.ClassMet;
			akcentMocny = Torvotor.Audio.SoundNames.AkcentMClass;
			akcentSlaby = Torvotor.Audio.SoundNames.AkcentSClass;
			changeMusicMetronomeButton.transform.localScale = new Vector3(1.3f, 1.3f);
		}
		else if(settings.metronomeWhichSound == 1)
		{
			soundOfMet = Torvotor.Audio.SoundNames.CowBell;
			akcentMocny = Torvotor.Audio.SoundNames.AkcentMBell;
			akcentSlaby = Torvotor.Audio.SoundNames.AkcentSBell;
			changeMusicBellButton.transform.localScale = new Vector3(1.3f, 1.3f);
		}
		else
		{
			soundOfMet = Torvotor.Audio.SoundNames.Wood;
			akcentMocny = Torvotor.Audio.SoundNames.AkcentMWood;
			akcentSlaby = Torvotor.Audio.SoundNames.AkcentSWood;
			changeMusicWoodButton.transform.localScale = new Vector3(1.3f, 1.3f);
		}

	}

	/// <summary>
	/// Gets the labels and sliders once, and loads both metronome audio source groups before any
	/// source is used. Then it subscribes the button handlers.
	/// </summary>
	void Awake()
    {
        metronome = GetComponentInParent<Metronome>();
        tempoTxt = transform.Find("TapVolume_Side/SliderTempo/tempoValue_txt").GetComponent<Text>();
        metrumUpTxt = transform.Find("MeterPlay_Side/Meter/frame_metrumUp/metrumUp_txt").GetComponent<Text>();
		metrumDownTxt = transform.Find("MeterPlay_Side/Meter/frame_metrumDown/metrumDown_txt").GetComponent<Text>();
        tempoNameTxt = transform.Find("TapVolume_Side/tempoName_Txt").GetComponent<Text>();
		metrum5Txt = transform.Find("MeterPlay_Side/Meter/metrum5_txt").GetComponent<Text>();
        sliderVolume = transform.Find("TapVolume_Side/SliderVolume").GetComponent<Slider>();
		sliderTempo = transform.Find("TapVolume_Side/SliderTempo").GetComponent<Slider>();
		audioManager = Torvotor.Audio.AudioManager.Instance;
		audioManager.LoadAudioSourceGroup(Torvotor.Audio.AudioSoundsGroupNames.MetronomSoundGroup1);
		audioManager.LoadAudioSourceGroup(Torvotor.Audio.AudioSoundsGroupNames.MetronomSoundGroup2);

	    // OnCloseSceneEvent is accessed through the type, so it is static. The handler removes
	    // every subscription, including itself, so the event keeps no reference to this instance.
	    LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
        tapButton.RealaseEvent += TapButtonEvent;
        arrowDownTempoButton.RealaseEvent += ArrowDownTempoButtonEvent;
        arrowUpTempoButton.RealaseEvent += ArrowUpTempoButtonEvent;
        minusButton.RealaseEvent += MinusButtonEvent;
        plusButton.RealaseEvent += PlusButtonEvent;
        frameMetrumDownButton.RealaseEvent += FrameMetrumDownButtonEvent;
        frameMetrumUpButton.RealaseEvent += FrameMetrumUpButtonEvent;
        arrowDownMetrumDownButton.RealaseEvent += ArrowDownMetrumDownButtonEvent;
        arrowUpMetrumDownButton.RealaseEvent += ArrowUpMetrumDownButtonEvent;
        arrowDownMetrumUpButton.RealaseEvent += ArrowDownMetrumUpButtonEvent;
        arrowUpMetrumUpButton.RealaseEvent += ArrowUpMetrumUpButtonEvent;
        changeMusicMetronomeButton.RealaseEvent += ChangeMusicMetronomeButtonEvent;
        changeMusicBellButton.RealaseEvent += ChangeMusicBellButtonEvent;
        changeMusicWoodButton.RealaseEvent += ChangeMusicWoodButtonEvent;
        playButton.RealaseEvent += PlayButtonEvent;
        metronomeOFFButton.RealaseEvent += MetronomeOFFButtonEvent;
        closeButton.RealaseEvent += CloseButtonEvent;

        playCheeckBox.PressEvent += playCheeckBox_PressEvent;
    }

    /// <summary>
    /// Mirrors every subscription made in Awake. Each button is looked up again through its path.
    /// </summary>
    private void LoadingSceneController_OnCloseSceneEvent()
    {
        tapButton.RealaseEvent -= TapButtonEvent;
        arrowDownTempoButton.RealaseEvent -= ArrowDownTempoButtonEvent;
        arrowUpTempoButton.RealaseEvent -= ArrowUpTempoButtonEvent;
        minusButton.RealaseEvent -= MinusButtonEvent;
        plusButton.RealaseEvent -= PlusButtonEvent;
        frameMetrumDownButton.RealaseEvent -= FrameMetrumDownButtonEvent;
        frameMetrumUpButton.RealaseEvent -= FrameMetrumUpButtonEvent;
        arrowDownMetrumDownButton.RealaseEvent -= ArrowDownMetrumDownButtonEvent;
        arrowUpMetrumDownButton.RealaseEvent -= ArrowUpMetrumDownButtonEvent;
        arrowDownMetrumUpButton.RealaseEvent -= ArrowDownMetrumUpButtonEvent;
        arrowUpMetrumUpButton.RealaseEvent -= ArrowUpMetrumUpButtonEvent;
        changeMusicMetronomeButton.RealaseEvent -= ChangeMusicMetronomeButtonEvent;
        changeMusicBellButton.RealaseEvent -= ChangeMusicBellButtonEvent;
        changeMusicWoodButton.RealaseEvent -= ChangeMusicWoodButtonEvent;
        playButton.RealaseEvent -= PlayButtonEvent;
        metronomeOFFButton.RealaseEvent -= MetronomeOFFButtonEvent;
        closeButton.RealaseEvent -= CloseButtonEvent;

        playCheeckBox.PressEvent -= playCheeckBox_PressEvent;

        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    /// <summary>
    /// Settings must be fetched before LoadSettings, which reads them. Start runs after Awake, so
    /// the sliders and labels are already set.
    /// </summary>
    void Start()
	{		
		allowToMetronomeShow = true;

		changeMusicMetronomeButton.IsScalable = false;
		changeMusicBellButton.IsScalable = false;
		changeMusicWoodButton.IsScalable = false;
		playButton.IsScalable = false;
		playButton.SoundOn = false;
		closeButton.IsScalable = false;
		metronomeOFFButton.IsScalable = false;

		settings = MetronomeManagerScript.Instance.settings;
		LoadSettings();
		aktualnieGrany = soundOfMet;
		metrumUpTxt.text = metrumUp.ToString();
		metrumDownTxt.text = metrumDown.ToString();

		playCheeckBox.IsChecked = true;
	}

	void Update()
	{
		// Counts beats already scheduled since startTime. For example, (3.0 − 0) / 0.5 rounds to
		// 6.
		if(isPlaying)
			additionalCounter = Mathf.RoundToInt((nextTime - startTime) / interval);
	}

	/// <summary>
	/// Ends playback and stops queued clicks whenever this component is disabled.
	/// </summary>
	public void OnDisable()
	{
		StopMusic();
	}



	#region Plla, no music and pick sound button override events
	/// <summary>
	/// Stops the metronome if it is playing
	/// </summary>
	public void StopMusic()
	{
		// StopAllCoroutines also ends any show or hide animation running on this component, not
		// just Tick.
		playCheeckBox.IsChecked = false;

		if (isPlaying)
		{
			isPlaying = false;
			StopAllCoroutines();

			for (i = 0; i < audioTab.Length; i++)
				audioManager.Stop(audioTab[i]);

			track = 0;
			clickOne = 0;
			clickTwo = 0;
			delay = 0;
		}
	}

	/// <summary>
	/// Toggles the checkbox on press.
	/// </summary>
	void playCheeckBox_PressEvent(object sender, System.EventArgs e)
	{
		playCheeckBox.IsChecked = !playCheeckBox.IsChecked;
	}
	#endregion

	#region Tempo buttons events (TempoArrowDown, TempoArrowUp)
	void ArrowDownTempoButtonEvent(object sender, System.EventArgs e)
	{
		// The slider clamps the value to its own range, so pressing at a limit does nothing.
		sliderTempo.value--;
	}

	void ArrowUpTempoButtonEvent(object sender, System.EventArgs e)
	{
		sliderTempo.value++;
	}
	#endregion

	#region Volume buttons events (MinusButton, PlusButton)
	void MinusButtonEvent(object sender, System.EventArgs e)
	{
		// Each press changes the volume by 0.05.
		sliderVolume.value -= 0.05f;
	}

	void PlusButtonEvent(object sender, System.EventArgs e)
	{
		sliderVolume.value += 0.05f;
	}
	#endregion

	#region Sign buttons events (FrameMetrumDown, FrameMetrumUp, ArrowDownMetrumDown, ArrowUpMetrumDown, ArrowDownMetrumUp, ArrowUpMetrumUp)
	/// <summary>
	/// Toggles the denominator between 4 and 8. Six beats are offered only with 8 (the up handlers
	/// cap the selector at 5 under 4), so switching back to 4 from six beats first steps the
	/// selector down.
	/// </summary>
	void FrameMetrumDownButtonEvent(object sender, System.EventArgs e)
	{
		if(metrumDown == 4)
			metrumDown = 8;
		else
		{
			if(metrumUp == 6)
			{
				metrumCounter--;
				MetrumSwitch(metrumCounter);
				Reload(true);
			}

			metrumDown = 4;
		}
		settings.metronomeMetrumDown = metrumDown;
		ChangeandSaveMetrum();
	}

	/// <summary>
	/// Cycles the selector 1–5 under 4, or 1–6 under 8, and wraps back to 1.
	/// </summary>
	void FrameMetrumUpButtonEvent(object sender, System.EventArgs e)
	{
		if(metrumCounter < 5 && metrumDown == 4)
			metrumCounter++;		
		else if(metrumCounter < 6 && metrumDown == 8)
			metrumCounter++;		
		else
			metrumCounter = 1;

		MetrumSwitch(metrumCounter);
		Reload(true);

		settings.metronomeMetrumUp = metrumCounter;
		ChangeandSaveMetrum();
	}

	/// <summary>
	/// Forcing 4 from six beats gives five beats as 3+2. The selector goes from 6 to 5 and the
	/// label is set directly.
	/// </summary>
	void ArrowDownMetrumDownButtonEvent(object sender, System.EventArgs e)
	{
		metrumDown = 4;
		if(metrumUp == 6)
		{
			metrumUp = 5;
			metrum5Txt.text = "(3+2)";
			metrumCounter--;
			Reload(true);
		}
		settings.metronomeMetrumDown = metrumDown;
		ChangeandSaveMetrum();
	}

	void ArrowUpMetrumDownButtonEvent(object sender, System.EventArgs e)
	{
		metrumDown = 8;
		settings.metronomeMetrumDown = metrumDown;
		ChangeandSaveMetrum();
	}

	void ArrowDownMetrumUpButtonEvent(object sender, System.EventArgs e)
	{
		// The selector does not go below 1. The restart is skipped when the step lands on 1.
		if(metrumCounter <= 6 && metrumCounter > 1)
			metrumCounter--;		
		if(metrumCounter > 1)
			Reload(true);

		MetrumSwitch(metrumCounter);
		settings.metronomeMetrumUp = metrumCounter;
		ChangeandSaveMetrum();
	}

	void ArrowUpMetrumUpButtonEvent(object sender, System.EventArgs e)
	{
		// Uses the same bounds as the increment below, so the restart happens only when a step
		// will occur. Reload(true) waits 0.35 s, and by then MetrumSwitch has already updated
		// metrumUp.
		if(metrumDown == 8 && metrumCounter < 6 || metrumDown == 4 && metrumCounter < 5)
			Reload(true);

		if(metrumCounter < 5 && metrumDown == 4)
			metrumCounter++;		
		else if(metrumCounter < 6 && metrumDown == 8)
			metrumCounter++;		

		MetrumSwitch(metrumCounter);
		settings.metronomeMetrumUp = metrumCounter;
		ChangeandSaveMetrum();
	}
	#endregion

	#region Change music button events (ChangeMusicMetronome, ChangeMusicBell, ChangeMusicWood)
	void ChangeMusicMetronomeButtonEvent(object sender, System.EventArgs e)
	{
		// The selected button sits at scale 1.3. Pressing it again changes nothing except writing
		// the sound code.
		if(changeMusicMetronomeButton.transform.localScale.x < 1.3f)
		{
			soundOfMet = Torvotor.Audio.SoundNames.ClassMet;
			akcentMocny =  Torvotor.Audio.SoundNames.AkcentMClass;
			akcentSlaby = Torvotor.Audio.SoundNames.AkcentSClass;
			changeMusicMetronomeButton.transform.localScale = new Vector3(1.3f, 1.3f);
			changeMusicBellButton.transform.localScale = new Vector3(1f, 1f);
			changeMusicWoodButton.transform.localScale = new Vector3(1f, 1f);

			// Restarts immediately, so clicks already queued with the old sound are cancelled.
			Reload(false);
		}
		SaveSoundName();
	}

	void ChangeMusicBellButtonEvent(object sender, System.EventArgs e)
	{
		if(changeMusicBellButton.transform.localScale.x < 1.3f)
		{
			soundOfMet = Torvotor.Audio.SoundNames.CowBell;
			akcentMocny = Torvotor.Audio.SoundNames.AkcentMBell;
			akcentSlaby = Torvotor.Audio.SoundNames.AkcentSBell;
			changeMusicMetronomeButton.transform.localScale = new Vector3(1f, 1f);
			changeMusicBellButton.transform.localScale = new Vector3(1.3f, 1.3f);
			changeMusicWoodButton.transform.localScale = new Vector3(1f, 1f);

			Reload(false);
		}
		SaveSoundName();
	}

	void ChangeMusicWoodButtonEvent(object sender, System.EventArgs e)
	{
		if(changeMusicWoodButton.transform.localScale.x < 1.3f)
		{
			soundOfMet = Torvotor.Audio.SoundNames.Wood;
			akcentMocny = Torvotor.Audio.SoundNames.AkcentMWood;
			akcentSlaby = Torvotor.Audio.SoundNames.AkcentSWood;
			changeMusicMetronomeButton.transform.localScale = new Vector3(1f, 1f);
			changeMusicBellButton.transform.localScale = new Vector3(1f, 1f);
			changeMusicWoodButton.transform.localScale = new Vector3(1.3f, 1.3f);
			Reload(false);
		}
		SaveSoundName();
	}
	#endregion

	#region Metronome play/stop
	void PlayButtonEvent(object sender, System.EventArgs e)
	{
		// The play button toggles between starting and stopping.
		if(!isPlaying)
			Play(false);
		else
			StopMusic();
	}
	#endregion

	#region Metronome OFF and minimalize events
	void MetronomeOFFButtonEvent(object sender, System.EventArgs e)
	{
	}

	void CloseButtonEvent(object sender, System.EventArgs e)
	{
		// CloseShow and MetHide(true) set this flag. Clearing it here keeps a second press from
		// starting another hide.
		if(allowToCloseClick)
		{
			allowToCloseClick = false;
			MetronomeHide();
            MetronomeManagerScript.Instance.SaveSettings();
        }
	}
    #endregion
    #region Metronome Methods
    /// <summary>
    /// Does nothing when stopped. Otherwise it cancels all queued clicks and clears tap-tempo
    /// stamps. It restarts after 0.35 s via IntervalPlay when opoznienie is true, or at once.
    /// IntervalPlay and Tick are started by name, which is what lets StopCoroutine(string) stop
    /// them.
    /// </summary>
    void Reload(bool opoznienie)
	{
		if(isPlaying)
		{
			StopCoroutine("IntervalPlay");
			StopCoroutine("Tick");

			for(i=0; i < audioTab.Length; i++)
				audioManager.Stop(audioTab[i]);

			clickOne = 0;
			clickTwo = 0;
			delay = 0;
			if(opoznienie)
				StartCoroutine("IntervalPlay");
			else
				Play(false);
		}
	}

	/// <summary>
	/// Maps the selector to beats per bar: 1→2, 2→3, 3→4, 4→5 (2+3), 5→5 (3+2), 6→6. Case 2 leaves
	/// the subtitle unchanged, and values outside 1–6 change nothing.
	/// </summary>
	void MetrumSwitch(int metrum)
	{
		switch(metrum)
		{
		case 1:
			metrumUp = 2;
			metrum5Txt.text = string.Empty;
			break;
		case 2:
			metrumUp = 3;
			break;
		case 3:
			metrumUp = 4;
			metrum5Txt.text = string.Empty;
			break;
		case 4:
			metrumUp = 5;
			metrum5Txt.text = "(2+3)";
			break;
		case 5:
			metrumUp = 5;
			metrum5Txt.text = "(3+2)";
			break;
		case 6:
			metrumUp = 6;
			metrum5Txt.text = string.Empty;
			break;
		}
	}

	void TapButtonEvent(object sender, System.EventArgs e)
	{
		// Presses alternate between writing clickTwo and clickOne. Each gap is measured from the
		// other stamp.
		if(whichClick)
		{
			clickTwo = AudioSettings.dspTime;
			delay = clickTwo - clickOne;
			whichClick = false;
		}
		else
		{
			clickOne = AudioSettings.dspTime;
			delay = clickOne - clickTwo;
			whichClick = true;
		}

		tapTab.Add(delay);
		tapCounter++;

		// A gap over 2 seconds starts a new tap sequence. Otherwise the average gap sets the
		// tempo.
		if(delay > 2)
		{
			firstTap = true;
			tapCounter = 0;
			tapTab.Clear();
		}
		else
		{
			delayFinal = 0;
			for(i=0; i < tapTab.Count; i++)
				delayFinal += (double)tapTab[i];

			delayFinal = delayFinal / tapTab.Count;

			// For example, gaps of 0.5 s average 0.5 and give 120 bpm. Results above 240 are
			// clamped.
			tempo = (int)(60 / delayFinal);
			if(tempo > 240)
				tempo = 240;
			sliderTempo.value = tempo;
		}

		// Makes this press the start point. whichClick is true, so the next press measures
		// clickTwo − clickOne.
		if(firstTap)
		{
			clickOne = AudioSettings.dspTime;
			firstTap = false;
			whichClick = true;
			delay = delayFinal = 0;
		}
	}
	#endregion

	#region Showing/Hiding objects functions

	/// <summary>
	/// Sets variables for showing objects
	/// </summary>
	void MetronomeShow()
	{
		// Reloads settings so a newly chosen song's meter is shown. After 0.5 s, the icon shrinks
		// and the panel grows.
		LoadSettings();

		StartCoroutine(WaitForMetOFFMove());
        
        // Moves the icon toward the close button's position while the panel opens.
        objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, metronome.closeSide.localPosition.x, metronome.closeSide.localPosition.y); ;
        StartCoroutine(objectSmoothDampCorountine);

		metronome.backgroundCollider.SetActive(true);
		metronome.metronomeGUI.localScale = new Vector3(Metronome.MIN_SCALE, Metronome.MIN_SCALE, 1);
		metronome.backgroundCollider.transform.localPosition = new Vector3(0, 0, 10);
		metronome.backgroundSpriteRenderer.color = new Color(0.0f, 0.0f, 0.0f, 0);
		StartCoroutine(BackgroundShow());
	}

    #endregion
    #region Coroutines

    /// <summary>
    /// Coroutine to interval metronome click
    /// </summary>
    /// <returns>The play.</returns>
    IEnumerator IntervalPlay()
	{
		// Gives a 0.35 s pause before Reload(true) restarts playback.
		yield return new WaitForSeconds(0.35f);
		Play(false);
	}

	IEnumerator WaitForTempoChange()
	{
		yield return new WaitForSeconds(0.5f);
		// Reopens the tempo-change gate set in SliderTempoChange.
		allowToChangeTempo = true;
	}

	IEnumerator TempoCheck()
	{
		yield return new WaitForSeconds(0.5f);

		// Restarts again only if the tempo changed after the restart that started this check.
		if(60 / (float)tempo != interval)
		{
			interval = 60 / (float)tempo;
			Reload(true);
		}
	}

	/// <summary>
	/// The parameter shadows the settings field. The panel shrinks by 0.1 each frame until its
	/// scale drops below 0. With true, after 0.5 s it re-allows closing, releases the icon lock and
	/// deactivates the Metronome object. Otherwise it only hides the background collider.
	/// </summary>
	IEnumerator MetHide(bool settings)
	{
		while(metronome.metronomeGUI.localScale.x >= 0)
		{
			metronome.metronomeGUI.localScale -= new Vector3(0.1f, 0.1f);
			yield return 0;
		}

		if(metronome.metronomeGUI.localScale.x <= 0)
		{
			StopCoroutine(MetShowCoroutine());

			metronome.metronomeGUI.localScale = new Vector3(Metronome.MIN_SCALE, Metronome.MIN_SCALE, -5);

			if(settings)
			{
				yield return new WaitForSeconds(0.5f);
				allowToCloseClick = true;
				metronome.metOFFmove = false;
				Metronome.Instance.gameObject.SetActive(false);
			}
			else
				metronome.backgroundCollider.SetActive(false);
		}
	}

	IEnumerator BackgroundShow()
	{
		// Alpha rises by 0.1 per frame, about ten frames from 0, and is then clamped to 0.9.
		while(metronome.backgroundSpriteRenderer.color.a <= 0.9f)
		{
			metronome.backgroundSpriteRenderer.color += new Color(0.0f, 0.0f, 0.0f, 0.1f);
			yield return 0;
		}

		if(metronome.backgroundSpriteRenderer.color.a >= 0.9f)
		{
			StopCoroutine(BackgroundShow());
			metronome.backgroundSpriteRenderer.color = new Color(0.0f, 0.0f, 0.0f, 0.9f);
		}
	}

	IEnumerator BackgroundHide()
	{
		// Alpha falls by 0.1 per frame until it drops below zero, and is then set to exactly 0.
		while(metronome.backgroundSpriteRenderer.color.a >= 0.0f)
		{
			metronome.backgroundSpriteRenderer.color -= new Color(0.0f, 0.0f, 0.0f, 0.1f);
			yield return 0;
		}

		if(metronome.backgroundSpriteRenderer.color.a <= 0)
		{
			StopCoroutine(BackgroundHide());
			metronome.backgroundSpriteRenderer.color = new Color(0.0f, 0.0f, 0.0f, 0f);
		}
	}

	/// <summary>
	/// Polls dspTime every frame. Clicks are queued seven beats ahead so frame timing does not
	/// shift them. track wraps at 8, matching audioTab's length.
	/// </summary>
	IEnumerator Tick()
	{
		while(true)
		{		
			if(AudioSettings.dspTime > nextTime)
			{
				if(track == 8)
					track = 0;

				if(beatsCounter == metrumUp || beatsCounter == 0)
				{
					aktualnieGrany = akcentMocny;
					beatsCounter = 0;
				}
				else
				{
					if(beatsCounter == 2)
					{
						if(metrumUp == 4 || metrumCounter == 4)
							aktualnieGrany = akcentSlaby;
						else
							aktualnieGrany = soundOfMet;
					}
					else if(beatsCounter == 3)
					{
						if(metrumUp == 6 || metrumCounter == 5)
							aktualnieGrany = akcentSlaby;
						else
							aktualnieGrany = soundOfMet;
					}
					else
					{
						aktualnieGrany = soundOfMet;
					}
				}
				audioManager.PlayScheduled(audioTab[track], nextTime + (7 * interval), aktualnieGrany);			
				nextTime += interval;	
				track++;	
				beatsCounter++;
			}
			yield return 0;
		}
	}

	IEnumerator WaitForMetOFFMove()
	{
		// Gives the icon time to travel before it shrinks and the panel grows.
		yield return new WaitForSeconds(0.5f);

        StartCoroutine(MetOFFHide());
        StartCoroutine(MetShowCoroutine());
    }

	/// <summary>
	/// Grows the panel by 0.1 per frame. metronomeIsOpen becomes true only after the scale is
	/// clamped to 1.
	/// </summary>
	IEnumerator MetShowCoroutine()
	{
		while(metronome.metronomeGUI.localScale.x <= 1)
		{
			metronome.metronomeGUI.localScale += new Vector3(0.1f, 0.1f);
			yield return 0;
		}

		if(metronome.metronomeGUI.localScale.x >= 1)
		{
            StopCoroutine(MetShowCoroutine());

            metronome.metronomeGUI.localScale = new Vector3(1, 1);
			metronomeIsOpen = true;
		}
	}

	/// <summary>
	/// After 0.5 s, moves the icon back to its saved position. Showing is allowed again 0.1 s
	/// later.
	/// </summary>
	IEnumerator WaitForMetOFFHide()
	{
		yield return new WaitForSeconds(0.5f);

        objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, settings.oldmetOFFposition.x, settings.oldmetOFFposition.y);
        StartCoroutine(objectSmoothDampCorountine);
        yield return new WaitForSeconds(0.1f);

        allowToMetronomeShow = true;
    }

	/// <summary>
	/// If the user has never moved the icon, the saved position becomes the close button's
	/// position. The icon then grows to locScale, the drag lock is cleared, and after 0.4 s the
	/// song's meter and tempo are applied and the metronome starts, if the MIDI player is playing
	/// and the game GUI allows it.
	/// </summary>
	IEnumerator MetOFFShow()
	{
		if(settings.beforemetOFFtap)
		{
			settings.oldmetOFFposition.x = metronome.closeSide.transform.localPosition.x;
			settings.oldmetOFFposition.y = metronome.closeSide.transform.localPosition.y;
			settings.oldmetOFFposition.z = metronome.closeSide.transform.localPosition.z;
			MetronomeManagerScript.Instance.SaveSettings();
		}

        StartCoroutine(WaitForMetOFFHide());

        while (metronome.metronomOFF.localScale.x <= metronome.locScale)
		{
			metronome.metronomOFF.localScale += new Vector3(0.1f, 0.1f);
			yield return 0;
		}

		if(metronome.metronomOFF.localScale.x >= metronome.locScale)
		{
			metronome.metOFFmove = false;
			StopCoroutine(MetOFFShow());
			yield return new WaitForSeconds(0.4f);

			if(FindObjectOfType<MidiPlayer>().IsPlaying && !FindObjectOfType<GameSceneGUIController>().DontAllowToPlayMetronome)
			{
				SetSongParameters();
				FindObjectOfType<GameController>().ResumeSong();
				if(!isPlaying)
					Play(false);
			}
		}
	}

	IEnumerator MetOFFHide()
	{
		// Shrinks the icon to zero, hides the close button, moves the icon back to its saved
		// position, and then grows the close button.
		while(metronome.metronomOFF.localScale.x >= 0)
		{
			metronome.metronomOFF.localScale -= new Vector3(0.1f, 0.1f);
			yield return 0;
		}

		if(metronome.metronomOFF.localScale.x <= 0)
		{
			metronome.metOFFmove = false;
			metronome.metronomOFF.localScale = new Vector3(0, 0);
			metronome.closeSide.localScale = new Vector3(0, 0);

			metronome.metronomOFF.localPosition = settings.oldmetOFFposition;

			StopCoroutine(MetOFFHide());
			StartCoroutine(CloseShow());
		}
	}

	IEnumerator CloseShow()
	{
		// z = −1 brings the close button forward. It then grows by 0.1 per frame to 1.2 ×
		// locScale, after which closing is allowed.
		metronome.closeSide.localPosition = new Vector3(metronome.closeSide.localPosition.x, metronome.closeSide.localPosition.y, -1);
		metronome.closeSide.localScale = new Vector3(0, 0, 1);

		while(metronome.closeSide.localScale.x <= metronome.locScale * 1.2f)
		{
			metronome.closeSide.localScale += new Vector3(0.1f, 0.1f);
			yield return 0;
		}

		if(metronome.closeSide.localScale.x >= metronome.locScale * 1.2f)
		{
			metronome.closeSide.localScale = new Vector3(metronome.locScale * 1.2f, metronome.locScale * 1.2f);
			allowToCloseClick = true;
			StopCoroutine(CloseShow());
		}
	}

	IEnumerator CloseHide()
	{
		// Locks the icon while the close button shrinks. The yield comes before each step, so the
		// first frame leaves the scale unchanged.
		metronome.metOFFmove = true;
		while(metronome.closeSide.localScale.x >= 0)
		{
			yield return 0;
			metronome.closeSide.localScale -= new Vector3(0.1f, 0.1f);
		}

		if(metronome.closeSide.localScale.x <= 0)
		{
			// Moves the close button to z = −120 and restores its full scale for the next opening.
			// The icon is zeroed so MetOFFShow grows it from nothing.
			metronome.closeSide.localPosition = new Vector3(metronome.closeSide.localPosition.x, metronome.closeSide.localPosition.y, -120);
			metronome.closeSide.localScale = new Vector3(metronome.locScale * 1.2f, metronome.locScale * 1.2f);
			metronome.metronomOFF.localScale = new Vector3(0, 0, 1);

			StopCoroutine(CloseHide());
			if(!settings.metronomeOnSettings)
				StartCoroutine(MetOFFShow());
		}
	}

	IEnumerator MeternomeMove(MetOFF_LongPressScript script)
	{
		// Keeps the icon under the pointer every frame, in coordinates relative to the camera,
		// until MetOFFReleased stops this coroutine.
		while(true)
		{
			metOFFposition.x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x - Camera.main.transform.localPosition.x;
			metOFFposition.y = Camera.main.ScreenToWorldPoint(Input.mousePosition).y - Camera.main.transform.localPosition.y;
			metOFFposition.z = -20;
			metronome.metronomOFF.localPosition = metOFFposition;

			yield return 0;
		}
	}


	IEnumerator SliderChange(DoubleTap_LongPressScript script)
	{
		// Steps the value once per frame, by 1 bpm or 0.02 volume. For example, 30 frames of
		// holding raise the tempo by 30, within the slider's limits.
		while(true)
		{
			if(script)
			{
				switch(script.type)
				{
				case SliderValuesTypes.tempo:
					if(script.direction == Directions.up)
						sliderTempo.value += 1;
					else
						sliderTempo.value -= 1;
					break;
				case SliderValuesTypes.volume:
					if(script.direction == Directions.up)
						sliderVolume.value += 0.02f;
					else
						sliderVolume.value -= 0.02f;
					break;
				}
			}
			yield return 0;
		}
	}
	#endregion
}

using UnityEngine;
using UnityEngine.UI;

/*
 Class is used for White keys on Piano. Inherits from base class PianoKey.cs.
 Countains information of his related Gradient and NoteName.
 Sets Color for these elements.
 */

public class WhitePianoKey : PianoKey
{
    /*
     * All Variables for sound calculation. Needed in WaveLenghtToRGB function.
     */
    private const float MIN_WAVE_LENGHT = 395.0f;
    private const float MAX_WAVE_LENGHT = 725.0f;
    private const float WAVE_INTERVAL = 27.5f;

    private const float GAMMA = 1.0f;
    private const float INTENSIVITY_MAX = 255.0f;


    /// <summary>
    /// Both properties call transform.Find on every read without caching. If the child is missing,
    /// Find returns null and GetComponent throws.
    /// </summary>
    private Text noteNameText { get { return transform.Find("Canvas/SoundName").GetComponent<Text>(); } }
    public SpriteRenderer gradient { get { return transform.Find("gradient").GetComponent<SpriteRenderer>(); } }

    //Method for refreshing Note Name and Color. Needed if settings change.
    public void refreshOctaveName()
    {
   
            if (GameManager.Instance.GameSettings.IsShowedOctaves)
            {
                 // Re-enabling comes before recolouring because Start disables both objects when
                 // octaves are hidden.
                 if (!gradient.gameObject.activeSelf || !noteNameText.gameObject.activeSelf)
                {
                    gradient.gameObject.SetActive(true);
                    noteNameText.gameObject.SetActive(true);
                }
                    gradient.color = GradientColor;
                    noteNameText.text = NoteNameString;
            }
            else
            {
                gradient.gameObject.SetActive(false);
                noteNameText.gameObject.SetActive(false);
            }
        
    }

    //Method is used for getting Color by Wavelenght. Used from this Forum. Modified
    // https://forum.unity.com/threads/wavelength-to-rgb-function.693715/
    public Color WaveLenghtToRGB()
    {
        float factor;
        float Red, Green, Blue;

        if ((this.waveLenght >= 380.0f) && (this.waveLenght < 440.0f))
        {
            Red = -(this.waveLenght - 440.0f) / (440.0f - 380.0f);
            Green = 0.0f;
            Blue = 1.0f;
        }
        else if ((this.waveLenght >= 440.0f) && (this.waveLenght < 490.0f))
        {
            Red = 0.0f;
            Green = (this.waveLenght - 440.0f) / (490.0f - 440.0f);
            Blue = 1.0f;
        }
        else if ((this.waveLenght >= 490.0f) && (this.waveLenght < 510.0f))
        {
            Red = 0.0f;
            Green = 1.0f;
            Blue = -(this.waveLenght - 510.0f) / (510.0f - 490.0f);
        }
        else if ((this.waveLenght >= 510.0f) && (this.waveLenght < 580.0f))
        {
            Red = (this.waveLenght - 510.0f) / (580.0f - 510.0f);
            Green = 1.0f;
            Blue = 0.0f;
        }
        else if ((this.waveLenght >= 580.0f) && (this.waveLenght < 645.0f))
        {
            Red = 1.0f;
            Green = -(this.waveLenght - 645.0f) / (645.0f - 580.0f);
            Blue = 0.0f;
        }
        else if ((this.waveLenght >= 645.0f) && (this.waveLenght < 781.0f))
        {
            Red = 1.0f;
            Green = 0.0f;
            Blue = 0.0f;
        }
        else
        {
            Red = 0.0f;
            Green = 0.0f;
            Blue = 0.0f;
        };

        // Let the intensity fall off near the vision limits
        if ((this.waveLenght >= 380.0f) && (this.waveLenght < 420.0f))
        {
            factor = 0.3f + 0.7f * (this.waveLenght - 380.0f) / (420.0f - 380.0f);
        }
        else if ((this.waveLenght >= 420.0f) && (this.waveLenght < 701.0f))
        {
            factor = 1.0f;
        }
        else if ((this.waveLenght >= 701.0f) && (this.waveLenght < 781.0f))
        {
            // Keys whose note % 12 is 0 sit at 725, which gives 0.3 + 0.7 * 55 / 80 ≈ 0.78, so
            // they draw as a dimmer red.
            factor = 0.3f + 0.7f * (780.0f - this.waveLenght) / (780.0f - 700.0f);
        }
        else
        {
            factor = 0.0f;
        };

        int[] rgb = new int[3];

        // Zero channels stay 0. With GAMMA at 1 the Pow changes nothing, so each channel is
        // round(255 * colour * factor).
        rgb[0] = Red == 0 ? 0 : (int)Mathf.Round(INTENSIVITY_MAX * Mathf.Pow(Red * factor, GAMMA));
        rgb[1] = Green == 0 ? 0 : (int)Mathf.Round(INTENSIVITY_MAX * Mathf.Pow(Green * factor, GAMMA));
        rgb[2] = Blue == 0 ? 0 : (int)Mathf.Round(INTENSIVITY_MAX * Mathf.Pow(Blue * factor, GAMMA));


        // Alpha falls as the note rises: MIDI 21 gives 1.0, 60 gives about 0.64 and 108 gives
        // about 0.19.
        float lastValueAlpha = 1.1944444f - (NoteMidiValue / 108.0f);

        // Dividing by 255 brings the rounded ints back into the 0–1 range Color expects, in steps
        // of 1/255.
        Color color = new Color(rgb[0] / INTENSIVITY_MAX, rgb[1] / INTENSIVITY_MAX, rgb[2] / INTENSIVITY_MAX, lastValueAlpha);


        return color;
    }

    //Help method. Returns Wavelenght for specified Note in Midi value.
    //Returns in range (422.5-725)
    public float waveLenght
    {
        get
        {
            // Note 60 gives 60 % 12 = 0, so 725. Note 71 gives 725 - 11 * 27.5 = 422.5. Every
            // octave repeats the same twelve colours. A negative MIDI value gives a non-positive
            // remainder and a wavelength of 725 or more.
            return MAX_WAVE_LENGHT - (WAVE_INTERVAL * (this.NoteMidiValue % 12));
        }
    }

    //Calling method to get Color. Because Only for better reading.
    public Color GradientColor
    {
        get
        {
            return WaveLenghtToRGB();
        }
    }

    /* 
     * Help buildIn Unity method. Calls method from base class.
     * Needs to be called to sets Note Name and Wavelenght.
     */
    protected new void Start()
    {
        // This runs first because GradientColor and NoteNameString read state held by the base
        // class.
        base.Start();

        //Sets color and name by settings condition.
        if (GameManager.Instance.GameSettings.IsShowedOctaves)
        {
            gradient.color = GradientColor;
            noteNameText.text = NoteNameString;
        }
        else
        {
            gradient.gameObject.SetActive(false);
            noteNameText.gameObject.SetActive(false);
        }
    }

}

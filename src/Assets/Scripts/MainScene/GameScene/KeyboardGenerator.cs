/*
 * Builds a full 88-key piano from prefabs when the object wakes, for MIDI notes 21 to 108, and
 * parents every key to this object. White keys are scaled so that a set number of them fill the
 * camera's width, and each black key sits between its neighbouring white keys. The keyboard is
 * then shifted to centre it horizontally. The total width and the white-key width are kept in
 * static fields so other code can read them without a reference to this object.
 */
using UnityEngine;
using System.Collections.Generic;
using Torvotor.GUI;
using Torvotor.Utils;
using GameScene;
using Torvotor.Midi;

public class KeyboardGenerator : MonoBehaviour
{
    private int startNote = 21;
    private int endNote = 108;
    private int noteInOctave = 12;
    /// <summary>
    /// Static, so the last keyboard built sets the value read through KeyboardWidth.
    /// </summary>
    private static float keyboardWidth = 0;
    private int whiteKeysCount = 0;

    /// <summary>
    /// Holds the width of the most recently placed white key, which is used to position the black
    /// keys that follow it.
    /// </summary>
    private static float keyWidth;

    private List<PianoKey> keys;
    protected GameController gController;
    protected MidiPlayer mPlayer;

    /// <summary>
    /// Lazily creates an empty list if it is read before Awake has generated the keys.
    /// </summary>
    public List<PianoKey> Keys
    {
        get
        {
            if (ReferenceEquals(keys, null))
            {
                keys = new List<PianoKey>();
            }
            return keys;
        }
    }

    protected GameController GController
    {
        get
        {
            if (ReferenceEquals(gController, null))
            {
                gController = FindObjectOfType<GameController>();
            }
            return gController;
        }
    }
    protected MidiPlayer MPlayer
    {
        get
        {
            if (ReferenceEquals(mPlayer, null))
            {
                mPlayer = FindObjectOfType<MidiPlayer>();
            }
            return mPlayer;
        }
    }

    private void Awake()
    {
        GenerateKeyboard();
    }

    void Start()
    {
    }

    /// <summary>
    /// Uses the keys field directly, so it needs GenerateKeyboard to have run first. A key is
    /// matched only when its runtime type is exactly WhitePianoKey.
    /// </summary>
    public void RefreshOctave()
    {
        foreach (PianoKey key in keys)
        {
            if (key.GetType() == typeof(WhitePianoKey))
            {
                WhitePianoKey wKey = (WhitePianoKey)key;
                wKey.refreshOctaveName();
            }
        }
    }

    /// <summary>
    /// For example, a prefab width of 2 with a forced width of 0.5 gives an x scale of 0.25. Only x
    /// is scaled, so the key height stays the same.
    /// </summary>
    private Vector3 calculateKeyScale(float keyWidth, float forcedKeyWidth){
        float keyScale = forcedKeyWidth / keyWidth;
        return new Vector3(keyScale, 1, 1);
    }

    private void GenerateKeyboard()
    {
        // This is the screen width divided by the number of white keys that should fit on screen.
        float forcedKeyWidth = CameraDisplay2D.HalfWidth * 2 / GameManager.Instance.GameSettings.keysLenghtOnScreen ;
        keyboardWidth = 0;
        keys = new List<PianoKey>();
        Vector3 keyScale = Vector3.one;

        for (int i = startNote; i <= endNote; i++)
        {
            // The pitch class within the octave. With 0 as C, the values 1, 3, 6, 8 and 10 are the
            // black keys.
            int note = i % noteInOctave;
            float localKeyWidth = 0;
            PianoKey pianoKey;
            // Note 21 gives 9, which is white, so keyWidth and keyScale are set before the first
            // black key, note 22, is placed.
            if (note == 1 || note == 3 || note == 6 || note == 8 || note == 10)
            {
                pianoKey = Instantiate<BlackPianoKey>(Resources.Load<BlackPianoKey>("Prefabs/BlackPianoKey"));
                // After n white keys, this puts the black key half a white key beyond the (n-1)th
                // white key's position. For note 22, n is 1, so x is keyWidth/2.
                pianoKey.transform.localPosition = new Vector2(keyWidth / 2 + (whiteKeysCount - 1) * keyWidth, pianoKey.transform.localPosition.y);
                // Reuses the scale of the preceding white key, so black and white keys are
                // stretched by the same factor.
                pianoKey.transform.localScale = keyScale;
            }
            else
            {
                pianoKey = Instantiate<WhitePianoKey>(Resources.Load<WhitePianoKey>("Prefabs/WhitePianoKey"));
                pianoKey.transform.localScale = keyScale = calculateKeyScale(((WhitePianoKey)pianoKey).KeyWidth, forcedKeyWidth);
                localKeyWidth = ((WhitePianoKey)pianoKey).KeyWidth;
                pianoKey.transform.localPosition = new Vector2(whiteKeysCount * localKeyWidth, pianoKey.transform.localPosition.y);
                keyboardWidth += localKeyWidth;

                keyWidth = localKeyWidth; 

                whiteKeysCount++;
            }

            pianoKey.NoteMidiValue = i;
            pianoKey.transform.SetParent(gameObject.transform);
            pianoKey.GController = GController;
            GUIButton keyButton = pianoKey.GetComponent<GUIButton>();
            keyButton.IsScalable = false;
            keyButton.SoundOn = false;
            keys.Add(pianoKey);
        }
        // Moves the keyboard left by half its local width so that it is centred on x = 0.
        transform.position = new Vector2(-keyboardWidth / 2, transform.position.y);
        // Converts the total to this object's scaled width after centring, so KeyboardWidth
        // reports the scaled value.
        keyboardWidth *= transform.localScale.x;
    }

    public static float KeyboardWidth { get { return keyboardWidth; } }
    public static float KeyWidth { get { return keyWidth; } } 
}

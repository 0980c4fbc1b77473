/*
 * Builds a scaled-down piano, MIDI notes 21 to 108, from the white and black key prefabs, strips
 * their input components and places three mask sprites over it. Start generates the keys and then
 * places the masks, computing leftMargin, rightMargin and sourceSizeMask, which
 * MiniKeyboardBehaviour reads to clamp and resize its masks. generateKeyboard must run first,
 * because setupMasks relies on the keyboardWidth and keyWidth it accumulates. Two seconds later,
 * rescale shrinks the object if the keyboard is wider than the space between the sibling objects
 * "backward2" and "forward2", and recomputes the margins.
 */
using Torvotor.Utils;
using UnityEngine;

public class MiniKeyboardGenerator : MonoBehaviour
{
    /// <summary>
    /// The inclusive range 21 to 108 gives 88 keys, 52 of them white.
    /// </summary>
    int startNote = 21;
    int endNote = 108;
    int noteInOctave = 12;
    float keyboardWidth;
    float keyWidth;
    float leftMidMargin, rightMidMargin;
    /// <summary>
    /// Uniform scale applied to every key; KeyWidth and Scale expose it to other code.
    /// </summary>
    float scale = 0.12f;

    #region Properties

    Transform miniKeyboard;
    Transform MiniKeyboard
    {
        get
        {
            if(miniKeyboard == null)
            {
                miniKeyboard = transform.FindChild("MiniKeyboard");
            }
            return miniKeyboard;
        }
    }
    Transform leftMask;
    Transform rightMask;
    Transform midMask;

    float leftMargin;
    public float LeftMargin { get { return leftMargin; } }

    float rightMargin;
    public float RightMargin { get { return rightMargin; } }

    float sourceSizeMask;
    public float SourceSizeMask { get { return sourceSizeMask; } }

    public float KeyboardWidth { get { return keyboardWidth; } }
    /// <summary>
    /// World width of one white key: the prefab's KeyWidth multiplied by scale.
    /// </summary>
    public float KeyWidth { get { return keyWidth * scale; } }

    public float Scale { get { return scale; } }

    public Transform RightMask
    {
        get
        {
            if(ReferenceEquals(rightMask, null))
            {
                rightMask = transform.FindChild("RightMask");
            }
            return rightMask;
        }
    }

    public Transform MidMask
    {
        get
        {
            if (ReferenceEquals(midMask, null))
            {
                midMask = transform.FindChild("MidMask");
            }
            return midMask;
        }
    }

    public Transform LeftMask
    {
        get
        {
            if(ReferenceEquals(leftMask, null))
            {
                leftMask = transform.FindChild("LeftMask");
            }
            return leftMask;
        }
    }

    /// <summary>
    /// The right limit of the usable space is 0.9 units left of the sibling "forward2";
    /// maxLeftPosition is 0.9 units right of "backward2".
    /// </summary>
    public float maxRightPosition
    {
        get
        {
            return transform.parent.FindChild("forward2").position.x - 0.9f;
        }
    }

    public float maxLeftPosition
    {
        get
        {
            return transform.parent.FindChild("backward2").position.x + 0.9f;
        }
    }
    #endregion

    void Start()
    {
        generateKeyboard();
        setupMasks();
        // Invoke finds rescale by its name string, so the method must keep that name.
        Invoke("rescale", 2.0f);
    }

    void Update()
    {
    }

    void rescale()
    {
        float freeSpace = maxRightPosition - maxLeftPosition;
        if (keyboardWidth > freeSpace)
        {
            // This local scale hides the field of the same name; the field keeps its 0.12.
            float scale = freeSpace / keyboardWidth;
            transform.localScale = new Vector3(scale, 1, 1);
            // For example, width 10 and free space 8 give a scale of 0.8, and x = -(10 * 0.8) / 2
            // = -4 centres the shrunk keyboard on 0.
            transform.position = new Vector3((-keyboardWidth * scale)/2.0f, transform.position.y);
            leftMargin = LeftMask.transform.position.x + MidMask.GetComponent<SpriteRenderer>().bounds.size.x / 2.0f;
            rightMargin = RightMask.transform.position.x - MidMask.GetComponent<SpriteRenderer>().bounds.size.x / 2.0f;
            // sourceSizeMask shrinks by the same factor, so MiniKeyboardBehaviour's width-to-scale
            // conversion matches the smaller world widths.
            sourceSizeMask *= scale;
        }
    }

    void generateKeyboard()
    {
        // j counts the white keys placed so far and gives each key its x slot.
        float j = 0;
        string sortingLayerName = "UI";
        
        float keyWidth = 0.0f;
        for (int i = startNote; i <= endNote; i++)
        {
            int note = i % noteInOctave;
            PianoKey key;
            // Remainders 1, 3, 6, 8 and 10 are the sharps; for example 22 % 12 = 10, so note 22 is
            // black.
            if (note == 1 || note == 3 || note == 6 || note == 8 || note == 10)
            {
                key = Instantiate(Resources.Load<BlackPianoKey>("Prefabs/BlackPianoKey"));
                // With w = keyWidth * scale this simplifies to j*w - w/2, halfway between the last
                // white key and the next one. With j = 1 that is w/2, between white keys 0 and 1.
                key.transform.localPosition = new Vector2 ((keyWidth * scale) / 1.0f + ((j-1) * keyWidth * scale) - (keyWidth * scale)/2.0f, key.transform.localPosition.y * scale + 0.15f);
                key.GetComponent<SpriteRenderer>().sortingOrder = 10;
                Destroy(key.GetComponent<BlackPianoKey>());
            }
            else
            {
                key = Instantiate(Resources.Load<WhitePianoKey>("Prefabs/WhitePianoKey"));
                // The first note, 21, is white, so keyWidth is set before any black key needs it.
                keyWidth = this.keyWidth = key.KeyWidth;
                keyboardWidth += keyWidth * scale;
                key.transform.localPosition = new Vector2(j * keyWidth * scale, 0);
                key.GetComponent<SpriteRenderer>().sortingOrder = 9;
                Destroy(key.GetComponent<WhitePianoKey>());
                j++;
            }
            key.NoteMidiValue = i;
            key.transform.SetParent(MiniKeyboard);
            // Removing the button, gesture and collider components leaves each key a plain sprite
            // with no input of its own.
            Destroy(key.GetComponent<Torvotor.GUI.GUISpriteButton>());
            Destroy(key.GetComponent<TouchScript.Gestures.PressGesture>());
            Destroy(key.GetComponent<TouchScript.Gestures.ReleaseGesture>());
            Destroy(key.GetComponent<TouchScript.Gestures.PanGesture>());
            Destroy(key.GetComponent<BoxCollider2D>());
            key.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
            key.transform.localScale = new Vector3(scale, scale, scale);
            key.transform.localPosition = new Vector3(key.transform.localPosition.x, key.transform.localPosition.y +  2.47f);
        }
        // Keys are placed by their centres starting at 0, so shifting by -W/2 + w/2 puts the left
        // edge at -W/2 and centres the keyboard on x = 0.
        transform.position = new Vector2((-keyboardWidth / 2.0f) + (keyWidth * scale / 2.0f), transform.position.y - 0.13f);
        // The offset and size make the collider span every white key.
        MiniKeyboard.GetComponent<BoxCollider2D>().offset = new Vector2((keyboardWidth / 2.0f) - (keyWidth * scale / 2.0f), 0);
        MiniKeyboard.GetComponent<BoxCollider2D>().size = new Vector2(keyboardWidth, 1);
    }

    void setupMasks()
    {
        // The left mask sits at the left edge of the first key and the right mask at the right
        // edge of the last, in local space.
        LeftMask.localPosition = new Vector2(-keyWidth * scale / 2.0f, 0);
        RightMask.localPosition = new Vector2(keyboardWidth - keyWidth * scale / 2.0f, 0);
        setupMidMask();
    }

    void setupMidMask()
    {
        // The mid mask covers the same share of the mini keyboard that the screen covers of the
        // full keyboard. For example, a screen 10 units wide, a full keyboard of 40 and a mini
        // keyboard of 12 give a mask 3 units wide.
        float normalizedScale = CameraDisplay2D.HalfWidth*2 / KeyboardGenerator.KeyboardWidth;
        MidMask.localScale = getScale(MidMask, keyboardWidth * normalizedScale);

        // The margins are the farthest the mid mask's centre can go while its whole width stays
        // between the side masks.
        leftMargin = LeftMask.transform.position.x + MidMask.GetComponent<SpriteRenderer>().bounds.size.x / 2.0f;
        rightMargin = RightMask.transform.position.x - MidMask.GetComponent<SpriteRenderer>().bounds.size.x / 2.0f;

        // Starts the mid mask centred on the first white key.
        MidMask.position = new Vector3(KeyWidth / 2.0f, MidMask.position.y, MidMask.position.z);

        leftMidMargin = MidMask.localPosition.x - MidMask.GetComponent<SpriteRenderer>().bounds.size.x / 2.0f;
        rightMidMargin = MidMask.localPosition.x + MidMask.GetComponent<SpriteRenderer>().bounds.size.x / 2.0f;
        // resizeRightMask runs last, so sourceSizeMask ends up as the right mask's world width.
        resizeLeftMask(leftMidMargin);
        resizeRightMask(rightMidMargin);
    }

    void resizeLeftMask(float leftMidMaskMargin)
    {
        float origWidth = LeftMask.GetComponent<SpriteRenderer>().bounds.size.x;
        sourceSizeMask = origWidth;
        // Width runs from the mask's own position to the mid mask's left side, taken from the
        // leftMidMargin field.
        float width = leftMidMargin - LeftMask.transform.localPosition.x;
        float factor = width / origWidth;
        LeftMask.localScale = new Vector3(factor, LeftMask.localScale.y, 1);
    }

    void resizeRightMask(float rightMidMaskMargin)
    {
        float origWidth = RightMask.GetComponent<SpriteRenderer>().bounds.size.x;
        sourceSizeMask = origWidth;
        float width = RightMask.transform.localPosition.x - rightMidMaskMargin;
        float factor = width / origWidth;
        // Abs keeps the x scale positive.
        RightMask.localScale = new Vector3(Mathf.Abs(factor), RightMask.localScale.y, 1);
    }

    Vector3 getScale(Transform obj, float destinationWidth)
    {
        // Without a SpriteRenderer the scale comes back unchanged; otherwise, for example, a
        // sprite 2 wide and a wanted width of 3 give an x factor of 1.5.
        if (obj.GetComponent<SpriteRenderer>())
        {
            float origWidth = obj.GetComponent<SpriteRenderer>().bounds.size.x;
            float factor = destinationWidth / origWidth;
            return new Vector3(factor, obj.localScale.y, obj.localScale.z);
        }
        return obj.localScale;
    }
}

/*
 * Places the main keyboard horizontally between two x bounds computed from the keyboard width, the
 * camera half width and the key width. changePostition maps a fraction onto that range directly,
 * while MoveTo clamps a target x and animates the local position toward it over a given time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KeyboardBehaviour : MonoBehaviour {
    public const float MinPos = 0, MaxPos = 10;

    private Vector2 helper;
    /// <summary>
    /// Zero means not yet read; HalfKeyWidth fills it from the first WhitePianoKey child found.
    /// </summary>
    private float keyWidth = 0;

    private float HalfKeyWidth
    {
        get
        {
            if (keyWidth == 0)
            {
                keyWidth = this.GetComponentInChildren<WhitePianoKey>().KeyWidth;
            }
            return keyWidth / 2;
        }
    }

    /// <summary>
    /// With KeyboardWidth 50, HalfWidth 5 and KeyWidth 1 this is -50 + 5 + 0.5 = -44.5, and
    /// maxRightPosition is -5 + 0.5 = -4.5, which makes keyboardSize 40.
    /// </summary>
    public static float maxLeftPosition
    {
        get
        {
            return -KeyboardGenerator.KeyboardWidth + Torvotor.Utils.CameraDisplay2D.HalfWidth + KeyboardGenerator.KeyWidth / 2;
        }
    }

    public static float maxRightPosition
    {
        get
        {
            return -Torvotor.Utils.CameraDisplay2D.HalfWidth + KeyboardGenerator.KeyWidth / 2;
        }
    }

    public static float keyboardSize
    {
        get
        {
            return maxRightPosition - maxLeftPosition;
        }
    }

	// Use this for initialization
	void Start () {
        helper = new Vector2();
	}

    /// <summary>
    /// A percent of 0 gives maxRightPosition and 1 gives maxLeftPosition; Mathf.Lerp clamps t, so
    /// values outside 0..1 stay in range. In the example bounds, 0.25 gives -44.5 + 0.75 × 40 =
    /// -14.5.
    /// </summary>
    public void changePostition(float percent)
    {
        Vector3 pos = new Vector2(Mathf.Lerp(maxLeftPosition, maxRightPosition, 1 - percent), this.transform.position.y);
        this.transform.position = pos;
    }

    IEnumerator MoveTo(Vector2 position, float time, bool moveMiniKeyboard = false)
    {
        float elapsedTime = 0;
        Vector2 startPosition = transform.localPosition;
        // The clamp thresholds are -HalfWidth and -KeyboardWidth + HalfWidth, which differ from
        // the stored bounds by half a key width; a target past either threshold snaps to that
        // bound.
        if (position.x > -Torvotor.Utils.CameraDisplay2D.HalfWidth)
        { 
            position.x = maxRightPosition; 
        }
        else if (position.x < -KeyboardGenerator.KeyboardWidth + Torvotor.Utils.CameraDisplay2D.HalfWidth)
        { 
            position.x = maxLeftPosition; 
        }

        while (elapsedTime < time)
        {
            // The interpolation fraction stays below 1, so the loop can end short of the exact
            // target.
            transform.localPosition = Vector2.Lerp(startPosition, position, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        yield return 0;
    }
}

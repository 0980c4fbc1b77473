/*
 * Lets the player drag or tap a mini keyboard to move a middle mask across it, and keeps the two
 * side masks and the main KeyboardBehaviour in step with it. Every write to midMaskPosition
 * rescales the side masks to fill the gaps on either side and passes the mask's x, as a fraction,
 * to KeyboardBehaviour.changePostition. Panning sets the mask directly on each pan event, while
 * presses and moveMidPanelTo glide it with the moveMidMaskToPosition coroutine. Margins, masks and
 * the mask source size come from a MiniKeyboardGenerator found in the scene.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using System;
using TouchScript.Hit;

public class MiniKeyboardBehaviour : MonoBehaviour
{
    const float defaultTime = 0.2f;
    KeyboardBehaviour keyboardBehaviour;
    MiniKeyboardGenerator mKeyboardGenerator;
    float destinationMovePosition;

    #region Properties

    public Vector3 MidMaskPosition { get { return midMaskPosition; } }

    PanGesture panGesture
    {
        get
        {
            return GetComponent<PanGesture>();
        }
    }

    PressGesture pressGesture
    {
        get
        {
            return GetComponent<PressGesture>();
        }
    }

    KeyboardBehaviour KeyboardBehaviour { get { if (keyboardBehaviour == null) { keyboardBehaviour = FindObjectOfType<KeyboardBehaviour>(); } return keyboardBehaviour; } }

    /// <summary>
    /// ReferenceEquals skips Unity's overloaded null check, so only a field that was never assigned
    /// triggers a search.
    /// </summary>
    MiniKeyboardGenerator MKeyboardGenerator { get { if (ReferenceEquals(mKeyboardGenerator, null)) { mKeyboardGenerator = FindObjectOfType<MiniKeyboardGenerator>(); } return mKeyboardGenerator; } }

    float leftMargin { get { return MKeyboardGenerator.LeftMargin; } }
    float rightMargin { get { return MKeyboardGenerator.RightMargin; } }

    Transform midMask { get { return MKeyboardGenerator.MidMask; } }
    Transform leftMask { get { return MKeyboardGenerator.LeftMask; } }
    Transform rightMask { get { return MKeyboardGenerator.RightMask; } }

    Vector3 midMaskPosition
    {
        get
        {
            return midMask.position;
        }
        set
        {
            midMask.position = value;
            // The left mask's width is the distance from leftMargin to the mask centre, and the
            // right mask's width is the distance from the centre to rightMargin.
            resizeLeftMask(midMask.position.x - leftMargin);
            resizeRightMask(rightMargin - midMask.position.x);
            // Maps x to a fraction by treating the range as running from -R to R, where R is
            // RightMargin. With R = 2, x = 1 gives (1 + 2) / 4 = 0.75 and x = 0 gives 0.5.
            KeyboardBehaviour.changePostition((midMask.position.x + MKeyboardGenerator.RightMargin) / (2 * MKeyboardGenerator.RightMargin));
        }
    }
    #endregion

    #region Private Methods
    void Start()
    {
        panGesture.PanStarted += panGesture_PanStarted;
        panGesture.Panned += panGesture_Panned;
        pressGesture.Pressed += pressGesture_Pressed;
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
    }

    void LoadingSceneController_OnCloseSceneEvent()
    {
        panGesture.PanStarted -= panGesture_PanStarted;
        panGesture.Panned -= panGesture_Panned;
        pressGesture.Pressed -= pressGesture_Pressed;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }
    #endregion

    #region Move Methods

    public void moveMidPanelTo(float position, float time = defaultTime)
    {
        StopAllCoroutines();
        float calculatedPosition;
        // A nonzero destinationMovePosition marks a glide that is still under way. For a move in
        // the same direction, the farther target wins, so repeated taps never shorten a glide. For
        // example, with the mask at 0, a pending target of 3 and a new tap at 2, the move is
        // rightward and 3 is kept.
        if (destinationMovePosition != 0)
        {
            if((position - midMaskPosition.x) > 0)
            {
                if (destinationMovePosition > position)
                    calculatedPosition = destinationMovePosition;
                else
                    calculatedPosition = position;
            }
            else
            {
                if (destinationMovePosition < position)
                    calculatedPosition = destinationMovePosition;
                else
                    calculatedPosition = position;
            }
            destinationMovePosition = calculatedPosition;
        }
        else
        {
            calculatedPosition = destinationMovePosition = position;
        }
        StartCoroutine(moveMidMaskToPosition(calculatedPosition, time));
    }

    public void changePosition(float distance, float time)
    {
        // The distance is multiplied by the generator's Scale, so a distance of 2 with Scale 0.12
        // moves 0.24 world units.
        moveMidPanelTo(midMaskPosition.x + (distance * mKeyboardGenerator.Scale), time);
    }

    /// <summary>
    /// Clamps the position into [leftMargin, rightMargin] in place.
    /// </summary>
    void checkPosition(ref float position)
    {
        if (position < leftMargin)
        {
            position = leftMargin;
        }

        if (position > rightMargin)
        {
            position = rightMargin;
        }
    }

    void moveMidPanel(float position)
    {
        checkPosition(ref position);

        // Moves at once, with no glide; the setter rescales the masks and updates
        // KeyboardBehaviour.
        midMaskPosition = new Vector3(position, midMask.position.y, midMask.position.z);
    }
    #endregion

    #region Resize methods
    void resizeLeftMask(float size)
    {
        // Turns a wanted world width into an x scale by dividing by SourceSizeMask: width 0.5 with
        // SourceSizeMask 0.25 gives a scale of 2.
        float newSize = size / mKeyboardGenerator.SourceSizeMask;
        leftMask.localScale = new Vector3(newSize, leftMask.localScale.y, leftMask.localScale.z);
    }

    void resizeRightMask(float size)
    {
        float newSize = size / mKeyboardGenerator.SourceSizeMask;
        rightMask.localScale = new Vector3(newSize, rightMask.localScale.y, rightMask.localScale.z);
    }
    #endregion

    #region GUI Events
    void pressGesture_Pressed(object sender, EventArgs e)
    {
        ITouchHit hit;
        var press = sender as PressGesture;
        // Only a 2D hit supplies a point, so a press without one leaves the mask where it is.
        press.GetTargetHitResult(out hit);

        ITouchHit2D hit2d = hit as ITouchHit2D;
        if (hit2d != null)
        {
            moveMidPanelTo(hit2d.Point.x, defaultTime);
        }
    }

    void panGesture_Panned(object sender, EventArgs e)
    {
        var pan = sender as PanGesture;
        // Converts the pan's screen position to world x, then clamps it and moves the mask
        // directly.
        moveMidPanel(Camera.main.ScreenToWorldPoint(pan.ScreenPosition).x);
    }

    void panGesture_PanStarted(object sender, EventArgs e)
    {
        // Stops a running glide so it does not pull the mask away from the finger.
        StopAllCoroutines();
    }
    #endregion

    #region Courutines
    /// <summary>
    /// Clamps the target, moves from the current mask position over time seconds, and then snaps to
    /// the exact target. It then sets destinationMovePosition back to 0, which marks that no move
    /// is pending.
    /// </summary>
    IEnumerator moveMidMaskToPosition(float position, float time)
    {
        float elapsedTime = 0;
        checkPosition(ref position);
        Vector3 newPosition = new Vector3(position, midMask.position.y, midMask.position.z);
        Vector2 startPosition = midMaskPosition;
        while (elapsedTime < time)
        {
            midMaskPosition = Vector2.Lerp(startPosition, newPosition, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        if (MidMaskPosition != newPosition)
            midMaskPosition = newPosition;
        destinationMovePosition = 0;
    }
    #endregion
}

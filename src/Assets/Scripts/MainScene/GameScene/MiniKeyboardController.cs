/*
 * Slides the mini keyboard between its starting position, captured in Start, and a computed top
 * position, switching the menu sprite and the OnTop flag to match. Four arrow buttons scroll the
 * mini keyboard's mid panel by one or eight mini key widths through MiniKeyboardBehaviour.
 * Handlers are added in Awake and removed when the loading scene raises its close event.
 */
using Torvotor.GUI;
using Torvotor.Midi;
using Torvotor.Utils;
using System;
using UnityEngine;
using GameScene;

public class MiniKeyboardController : MonoBehaviour
{
    /// <summary>
    /// At about 60 frames per second, a move of 0.1 seconds takes roughly six frames before the
    /// final snap.
    /// </summary>
    private float moveTime = 0.1f;
    private const float lerpTime = 0.2f;
    private const float moveStep = 0.2f;


    private SpriteRenderer menuSpriteRenderer;
    private bool onTop = false;
    private Vector3 defaultPosition;
    private Vector3 topPosition;

    private GUIButton _miniPianoBackwardButton;
    private GUIButton _miniPianoBackwardFastButton;
    private GUIButton _miniPianoForwardButton;
    private GUIButton _miniPianoForwardFastButton;
    public Sprite menuSprite;
    public Sprite pauseSprite;

    //
    //Moving to Top Position
    //
    public void MoveToTopPosition()
    {
        StartCoroutine(moveToPosition(TopPosition, moveTime));
        MenuSpriteRenderer.sprite = pauseSprite;
        onTop = true;
    }

    //
    //Moving to Default position
    //
    public void MoveToDefaultPosition()
    {
        // defaultPosition is set only in Start, so this relies on Start having run.
        StartCoroutine(moveToPosition(defaultPosition, moveTime));
        MenuSpriteRenderer.sprite = menuSprite;
        onTop = false;
    }

    void Start()
    {
        defaultPosition = this.transform.position;
    }

    /// <summary>
    /// Awake runs before Start, so the buttons are found and subscribed before defaultPosition is
    /// captured.
    /// </summary>
    void Awake()
    {
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
        miniPianoBackwardButton.RealaseEvent += miniPianoBackwardEvent;
        miniPianoBackwardFastButton.RealaseEvent += miniPianoBackwardFastEvent;
        miniPianoForwardButton.RealaseEvent += miniPianoForwardEvent;
        miniPianoForwardFastButton.RealaseEvent += miniPianoForwardFastEvent;
    }

    private void LoadingSceneController_OnCloseSceneEvent()
    {
        miniPianoBackwardButton.RealaseEvent -= miniPianoBackwardEvent;
        miniPianoBackwardFastButton.RealaseEvent -= miniPianoBackwardFastEvent;
        miniPianoForwardButton.RealaseEvent -= miniPianoForwardEvent;
        miniPianoForwardFastButton.RealaseEvent -= miniPianoForwardFastEvent;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    private float slowRewidDelta
    {
        get
        {
            return FindObjectOfType<MiniKeyboardGenerator>().KeyWidth;
        }
    }

    private float fastRewidDelta
    {
        get
        {
            // Fast steps are eight mini key widths; with KeyWidth 0.5 that is a jump of 4 units,
            // compared with 0.5 for slow steps.
            return FindObjectOfType<MiniKeyboardGenerator>().KeyWidth * 8;
        }
    }

    private KeyboardGenerator keyboardGenerator
    {
        get
        {
            return FindObjectOfType<KeyboardGenerator>();
        }
    }

    private MiniKeyboardBehaviour miniKeyboardBehaviour
    {
        get
        {
            return FindObjectOfType<MiniKeyboardBehaviour>();
        }
    }

    private SpriteRenderer MenuSpriteRenderer
    {
        get
        {
            // This checks only for an unassigned reference, so the MenuButton child is searched
            // for once and then reused.
            if (ReferenceEquals(menuSpriteRenderer, null))
            {
                menuSpriteRenderer = transform.FindChild("MenuButton").GetComponent<SpriteRenderer>();
            }
            return menuSpriteRenderer;
        }
    }

    public bool OnTop
    {
        get { return onTop; }
    }

    private Vector3 TopPosition
    {
        get
        {
            // A zero vector means not yet computed. With CameraDisplay2D.Height 10 and a sprite
            // height of 3, y = 1 + 10 - 1.5 = 9.5, and x and z are 0.
            if (Equals(topPosition, Vector3.zero))
            {
                topPosition = new Vector3(0, 1 + CameraDisplay2D.Height - this.GetComponent<SpriteRenderer>().bounds.size.y / 2, 0);
            }
            return topPosition;
        }
    }

    //
    //Buttons
    //
    public GUIButton miniPianoBackwardButton
    {
        get
        {
            if (_miniPianoBackwardButton == null)
            {
                _miniPianoBackwardButton = transform.Find("backward").GetComponent<GUIButton>();
            }
            return _miniPianoBackwardButton;
        }
    }

    public GUIButton miniPianoBackwardFastButton
    {
        get
        {
            if (_miniPianoBackwardFastButton == null)
            {
                _miniPianoBackwardFastButton = transform.Find("backward2").GetComponent<GUIButton>();
            }
            return _miniPianoBackwardFastButton;
        }
    }

    public GUIButton miniPianoForwardButton
    {
        get
        {
            if (_miniPianoForwardButton == null)
            {
                _miniPianoForwardButton = transform.Find("forward").GetComponent<GUIButton>();
            }
            return _miniPianoForwardButton;
        }
    }

    public GUIButton miniPianoForwardFastButton
    {
        get
        {
            if (_miniPianoForwardFastButton == null)
            {
                _miniPianoForwardFastButton = transform.Find("forward2").GetComponent<GUIButton>();
            }
            return _miniPianoForwardFastButton;
        }
    }

    public void miniPianoBackwardEvent(object sender, EventArgs e)
    {
        // The new mid panel x is the current mask x minus one mini key width, animated over
        // lerpTime.
        miniKeyboardBehaviour.moveMidPanelTo(miniKeyboardBehaviour.MidMaskPosition.x - slowRewidDelta, lerpTime);
    }

    public void miniPianoBackwardFastEvent(object sender, EventArgs e)
    {
        miniKeyboardBehaviour.moveMidPanelTo(miniKeyboardBehaviour.MidMaskPosition.x - fastRewidDelta, lerpTime);
    }

    public void miniPianoForwardEvent(object sender, EventArgs e)
    {
        miniKeyboardBehaviour.moveMidPanelTo(miniKeyboardBehaviour.MidMaskPosition.x + slowRewidDelta, lerpTime);
    }

    public void miniPianoForwardFastEvent(object sender, EventArgs e)
    {
        miniKeyboardBehaviour.moveMidPanelTo(miniKeyboardBehaviour.MidMaskPosition.x + fastRewidDelta, lerpTime);
    }

    /// <summary>
    /// Each frame interpolates by elapsed/time, which stays below 1, and the snap after the loop
    /// makes the keyboard end exactly at newPosition.
    /// </summary>
    private System.Collections.IEnumerator moveToPosition(Vector3 newPosition, float time)
    {
        float elapsedTime = 0;
        Vector2 startPosition = this.transform.position;
        while (elapsedTime < time)
        {
            this.transform.position = Vector3.Lerp(startPosition, newPosition, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (!Equals(this.transform.position, newPosition))
        {
            this.transform.position = newPosition;
        }

        yield return 0;
    }

}

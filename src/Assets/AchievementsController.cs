/*
 * Scrolls a vertical achievements list with an up and a down button. A short tap moves the list
 * one row of 200 units through MoveList. A long press starts a coroutine that shifts the list 8
 * units every frame until the list reports it has reached its limit. The IsLongEvent setter
 * unhooks the tap handlers while a long press runs, and the release handlers hook them back. The
 * list position is reset whenever the component is enabled or disabled, and all handlers are
 * dropped when the loading scene controller announces that the scene is closing.
 */
using Torvotor.GUI;
using System;
using System.Collections;
using UnityEngine;

public class AchievementsController:MonoBehaviour
{
    private VerticalSliderList achievementsList;
    private VerticalSliderList AchievementsList
    {
        get
        {
            // ReferenceEquals skips Unity's overloaded null check, so Find runs only while the
            // field is really unassigned; if no child named List exists, GetComponent is called on
            // null and throws.
            if (ReferenceEquals(achievementsList, null))
            {
                achievementsList = transform.Find("List").GetComponent<VerticalSliderList>();
            }
            return achievementsList;
        }
    }

    private LongPressGUIButton upButton;
    /// <summary>
    /// Found lazily at Buttons/UpButton on first use, the same way as the list and the down button.
    /// </summary>
    private LongPressGUIButton UpButton
    {
        get
        {
            if (ReferenceEquals(upButton, null))
            {
                upButton = transform.Find("Buttons/UpButton").GetComponent<LongPressGUIButton>();
            }
            return upButton;
        }
    }

    private LongPressGUIButton downButton;
    private LongPressGUIButton DownButton
    {
        get
        {
            if (ReferenceEquals(downButton, null))
            {
                downButton = transform.Find("Buttons/DownButton").GetComponent<LongPressGUIButton>();
            }
            return downButton;
        }
    }
    /// <summary>
    /// Row step for a tap: a down tap calls MoveList(200) and an up tap calls MoveList(-200).
    /// </summary>
    private const float MOVE_ROW_DISTANCE = 200;
    /// <summary>
    /// Per-frame step during a long press; at 8 units a frame, covering one 200-unit row takes 25
    /// frames.
    /// </summary>
    private const float LONG_PRESS_MOVE_DISTANCE = 8f;
    private const float JUMP_VALUE = -100;

    bool isLongEvent;
    /// <summary>
    /// Write-only switch: true removes both tap handlers, and false adds them back only when a long
    /// press was recorded, so repeated false writes never stack duplicate subscriptions.
    /// </summary>
    private bool IsLongEvent
    {
        set
        {
            if (value)
            {
                UpButton.RealaseEvent -= UpButton_RealaseEvent;
                DownButton.RealaseEvent -= DownButton_RealaseEvent;
                isLongEvent = value;
            }
            if (!value && isLongEvent)
            {
                UpButton.RealaseEvent += UpButton_RealaseEvent;
                DownButton.RealaseEvent += DownButton_RealaseEvent;
                isLongEvent = value;
            }
        }
    }

    void Awake()
    {
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
        UpButton.RealaseEvent += new EventHandler<EventArgs>(UpButton_RealaseEvent);
        DownButton.RealaseEvent += new EventHandler<EventArgs>(DownButton_RealaseEvent);
        UpButton.LongEvent += new EventHandler<EventArgs>(longUp);
        UpButton.RealaseEvent += new EventHandler<EventArgs>(realaseUp);
        DownButton.LongEvent += new EventHandler<EventArgs>(longDown);
        DownButton.RealaseEvent += new EventHandler<EventArgs>(realaseDown);
    }

    /// <summary>
    /// Unhooks every button handler, then itself, from the static scene-close event, which would
    /// otherwise keep a reference to this component.
    /// </summary>
    void LoadingSceneController_OnCloseSceneEvent()
    {
        UpButton.RealaseEvent -= UpButton_RealaseEvent;
        DownButton.RealaseEvent -= DownButton_RealaseEvent;
        UpButton.LongEvent -= longUp;
        UpButton.RealaseEvent -= realaseUp;
        DownButton.LongEvent -= longDown;
        DownButton.RealaseEvent -= realaseDown;

        UpButton.RealaseEvent -= UpButton_RealaseEvent;
        DownButton.RealaseEvent -= DownButton_RealaseEvent;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    /// <summary>
    /// Enabling and disabling both put the list back at position 0 and restore its JumpValue.
    /// </summary>
    void OnEnable()
    {
        resetPostion();
    }

    void OnDisable()
    {
        resetPostion();
    }


    protected virtual IEnumerator MoveUp()
    {
        // Halts any coroutine running on the list component before this loop starts changing
        // ListPositionY each frame.
        AchievementsList.StopAllCoroutines();
        while (!AchievementsList.IsTooLow)
        {
            AchievementsList.ListPositionY -= LONG_PRESS_MOVE_DISTANCE;
            yield return new WaitForEndOfFrame();
        }
    }

    protected virtual IEnumerator MoveDown()
    {
        AchievementsList.StopAllCoroutines();
        while (!AchievementsList.IsTooHigh)
        {
            AchievementsList.ListPositionY += LONG_PRESS_MOVE_DISTANCE;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Started by name so that realaseUp can stop it with StopCoroutine("MoveUp"); Unity stops only
    /// string-started coroutines that way.
    /// </summary>
    void longUp(object sender, System.EventArgs e)
    {
        IsLongEvent = true;
        StartCoroutine("MoveUp");
    }

    void realaseUp(object sender, System.EventArgs e)
    {
        IsLongEvent = false;
        StopCoroutine("MoveUp");
    }

    void longDown(object sender, System.EventArgs e)
    {
        IsLongEvent = true;
        StartCoroutine("MoveDown");
    }

    void realaseDown(object sender, System.EventArgs e)
    {
        IsLongEvent = false;
        StopCoroutine("MoveDown");
    }


    void resetPostion()
    {
        AchievementsList.ListPositionY = 0;
        AchievementsList.JumpValue = JUMP_VALUE;
    }

    /// <summary>
    /// Tap handler; IsLongEvent removes it while a long press is running.
    /// </summary>
    void DownButton_RealaseEvent(object sender, System.EventArgs e)
    {
        AchievementsList.StopAllCoroutines();
        AchievementsList.MoveList(MOVE_ROW_DISTANCE);
    }

    void UpButton_RealaseEvent(object sender, System.EventArgs e)
    {
        AchievementsList.StopAllCoroutines();
        AchievementsList.MoveList(-MOVE_ROW_DISTANCE);
    }
}

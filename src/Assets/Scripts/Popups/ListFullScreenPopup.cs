/*
 * Drives a full-screen popup holding a vertical list that can be moved three ways: by dragging the
 * slider, by tapping the up or down button for one step, or by holding a button to scroll every
 * frame. Slider and list are kept in step both ways. Slider changes set the list position, and a
 * polling coroutine started in Show copies list movement back into the slider, with moveByList
 * keeping the two from feeding each other. Showing waits until both CanShow and shouldBeShown are
 * true. All handlers are unsubscribed when the loading scene closes.
 */
using UnityEngine;
using System.Collections;
using Torvotor.GUI;
using UnityEngine.UI;

public abstract class ListFullScreenPopup : FullScreenPupup {
    private const float DEFAULT_MOVE_DISTANCE = 10;
    protected float jumpValue;
    private bool isLongEvent = false;
    private bool moveByList = false;

    /// <summary>
    /// During a long press, the one-step release handlers of both buttons are detached so that
    /// letting go does not also add a step, and they are reattached on release. The isLongEvent
    /// check keeps an ordinary release (false while not long) from subscribing them a second time.
    /// </summary>
    private bool IsLongEvent {
        set {
            if(value) {
                UpButton.RealaseEvent -= UpButton_RealaseEvent;
                DownButton.RealaseEvent -= DownButton_RealaseEvent;
                isLongEvent = value;
            }
            if(value == false && isLongEvent) {
                UpButton.RealaseEvent += UpButton_RealaseEvent;
                DownButton.RealaseEvent += DownButton_RealaseEvent;
                isLongEvent = value;
            }
        }
    }

    private bool canShow = false;
    protected bool CanShow {
        get {
            return canShow;
        }
        set {
            canShow = value;
            // A Show call made while showing was not allowed runs as soon as this becomes true.
            if(canShow && shouldBeShown) {
                Show ();
            }
        }
    }

    protected bool shouldBeShown = false;

    private VerticalSliderList list;
    protected virtual VerticalSliderList List {
        get {
            if(list == null) {
                list = FullScreenPopup.transform.Find ("List").GetComponent<VerticalSliderList>();
            }
            return list;
        }
    }

    private LongPressGUIButton UpButton {
        get {
            // Unlike List and Slider, the button is not cached and is looked up on every access.
            return FullScreenPopup.transform.Find ("SliderAndButtons/Buttons/UpButton").GetComponent<LongPressGUIButton>();
        }
    }

    private LongPressGUIButton DownButton {
        get {
            return FullScreenPopup.transform.Find ("SliderAndButtons/Buttons/DownButton").GetComponent<LongPressGUIButton>();
        }
    }

    private Slider slider;
    protected Slider Slider {
        get {
            if(slider == null) {
                slider = FullScreenPopup.transform.Find ("SliderAndButtons/CanvasSlider/Slider").GetComponent<Slider>();
            }
            return slider;
        }
    }

    private float singleMoveDistance;
    protected float SingleMoveDistance {
        get {
            // A value of 0 means unset, so one tap moves 10 units, and assigning 0 falls back to
            // 10 as well.
            if(singleMoveDistance == 0) {
                return DEFAULT_MOVE_DISTANCE;
            }
            return singleMoveDistance;
        }
        set {
            singleMoveDistance = value;
        }
    }

    protected float longEventMoveSpeed = 1;

    protected override void Start () {
        base.Start ();
        Slider.onValueChanged.AddListener (Slider_OnValueChange);
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;

        // Each button gets two release handlers: a one-step move, which IsLongEvent detaches
        // during long presses, and one that stops the long-press coroutine.
        UpButton.RealaseEvent += UpButton_RealaseEvent;
        DownButton.RealaseEvent += DownButton_RealaseEvent;

        UpButton.LongEvent += longMoveUp;
        UpButton.RealaseEvent += realaseMoveUp;
        DownButton.LongEvent += longMoveDown;
        DownButton.RealaseEvent += realaseMoveDown;
    }

    private void LoadingSceneController_OnCloseSceneEvent() {
        // RemoveAllListeners clears every runtime listener on the slider, not only
        // Slider_OnValueChange.
        Slider.onValueChanged.RemoveAllListeners ();
        UpButton.RealaseEvent -= UpButton_RealaseEvent;
        DownButton.RealaseEvent -= DownButton_RealaseEvent;
        UpButton.LongEvent -= longMoveUp;
        UpButton.RealaseEvent -= realaseMoveUp;
        DownButton.LongEvent -= longMoveDown;
        DownButton.RealaseEvent -= realaseMoveDown;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }
    
    private void longMoveUp(object sender, System.EventArgs e) {
        IsLongEvent = true;
        // Started by name because StopCoroutine with a string only stops coroutines started with
        // that same string.
        StartCoroutine ("MoveUp");
    }

    private void realaseMoveUp(object sender, System.EventArgs e) {
        IsLongEvent = false;
        StopCoroutine ("MoveUp");
    }

    private void longMoveDown(object sender, System.EventArgs e) {
        IsLongEvent = true;
        StartCoroutine ("MoveDown");
    }

    private void realaseMoveDown(object sender, System.EventArgs e) {
        IsLongEvent = false;
        StopCoroutine ("MoveDown");
    }

    private void Slider_OnValueChange(float value) {
        // Skipped while checkListPostion is writing the slider, or that write would set the list
        // position again. Value 1 is the top: with ListHeightWithJumpValue 200, value 0.75 gives
        // position 200 × 0.25 = 50.
        if(moveByList == false) {
            float position = List.ListHeightWithJumpValue * (1 - value);
            List.StopAllCoroutines ();
            moveList (position);
        }
    }

    private void DownButton_RealaseEvent(object sender, System.EventArgs e) {
        moveDown ();
    }

    private void UpButton_RealaseEvent(object sender, System.EventArgs e) {
        moveUp ();        
    }

    public void checkListHeight() {
        // When the list cannot move, the slider is put back to 1 and the slider and both buttons
        // are disabled. The list's BoxCollider2D follows the same flag.
        if(List.AllowToMoveList == false) {
            resetSlider ();
            Slider.interactable = false;
            UpButton.State = GUIButtonState.DISABLED;
            DownButton.State = GUIButtonState.DISABLED;
        }else {
            Slider.interactable = true;
            UpButton.State = GUIButtonState.ENABLED;
            DownButton.State = GUIButtonState.ENABLED;
        }

        List.GetComponent<BoxCollider2D>().enabled = List.AllowToMoveList;

    }

    public override void Show () {
        // Recorded even when showing is not yet allowed, so that the CanShow setter can replay it.
        shouldBeShown = true;
        if(CanShow == true) {
            base.Show ();
            // The coroutine runs to its first yield right away, so it captures the position from
            // before resetPosition sets it to 0. Any change is then copied into the slider at the
            // next frame end.
            startListPositionListener ();
            checkListHeight ();
            resetPosition();
        }
    }

    public override void Hide () {
        base.Hide ();
        stopListPositionListener ();
    }

    protected void resetSlider () {
        Slider.value = 1;
    }

    protected virtual void resetPosition() {
        List.ListPositionY = 0;
        List.JumpValue = jumpValue;
    }

    protected void moveList(float position) {
        List.ListPositionY = position;
    }

    protected void moveUp () {
        List.StopAllCoroutines ();
        // A negative distance moves up: it lowers ListPositionY, which raises the slider value.
        List.MoveList (-SingleMoveDistance);                             
    }

    protected void moveDown () {
        List.StopAllCoroutines ();
        List.MoveList (SingleMoveDistance);     
    }

    protected void setSliderValue() {
        // Inverse of Slider_OnValueChange: position 50 of 200 gives 1 − 0.25 = 0.75.
        Slider.value = 1 - List.ListPositionY / List.ListHeightWithJumpValue;       
    }
    
    protected void restartListPositionListener () {
        stopListPositionListener ();
        startListPositionListener ();
    }
    
    private void startListPositionListener () {
        StartCoroutine ("checkListPostion");
    }
    
    private void stopListPositionListener () {
        StopCoroutine ("checkListPostion");
    }
    
    protected virtual IEnumerator checkListPostion() {
        float posY = List.ListPositionY;
        // Polls at each frame end until Hide or restartListPositionListener stops it by name.
        // moveByList is true only while setSliderValue runs, because setting Slider.value fires
        // Slider_OnValueChange synchronously.
        while (true) {
            yield return new WaitForEndOfFrame();
            if (posY != List.ListPositionY){
                moveByList = true;
                posY = List.ListPositionY;
                setSliderValue();
                moveByList = false;
            }
        }
    }
    
    protected virtual IEnumerator MoveUp() {
        List.StopAllCoroutines();
        // Moves longEventMoveSpeed units per frame, not scaled by frame time, until the list
        // reports IsTooLow or the release handler stops the coroutine by name.
        while (!List.IsTooLow ) {
            yield return new WaitForEndOfFrame();
            List.ListPositionY -= longEventMoveSpeed;
        }
    }
    
    protected virtual IEnumerator MoveDown() {
        List.StopAllCoroutines();
        // Mirror of MoveUp: it raises ListPositionY each frame until IsTooHigh.
        while (!List.IsTooHigh ) {
            yield return new WaitForEndOfFrame();
            List.ListPositionY += longEventMoveSpeed;
        }
    }
    
    protected abstract IEnumerator addContent();
}

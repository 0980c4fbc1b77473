/*
 * Runs a full-screen popup whose FullScreenPopup child is switched on and animated in by Show and
 * animated out by Hide. Hide is a coroutine: it plays the hide clip, waits for the clip's length,
 * deactivates the child, runs the AfterHide callback, and only then clears isActive. The
 * ExitButton child calls Hide. Its handler is attached in Start and detached on the scene-close
 * event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Torvotor.GUI;

public class FullScreenPupup : Popup {
    private const string hideAnimationName = "hideDefaultPopup";
    private const string showAnimationName = "showDefaultPopup";

    private System.Action afterHide;
    /// <summary>
    /// Never yields null. When nothing is set, or null is assigned, the getter stores and returns
    /// the empty defaultAfterHide, so hide can invoke it without a check.
    /// </summary>
    public System.Action AfterHide {
        get {
            if(afterHide == null) {
                afterHide = defaultAfterHide; 
            }
            return afterHide;
        } set {
            afterHide = value;
        }
    }

    /// <summary>
    /// Child objects and components below are found once by path and cached, except closeButton,
    /// which is looked up on every access.
    /// </summary>
    protected GameObject fullScreenPopup;
    protected GameObject FullScreenPopup {
        get {
            if(fullScreenPopup == null){
                fullScreenPopup = transform.Find ("FullScreenPopup").gameObject;
            }
            return fullScreenPopup;
        }
    }

    private Animation popupAnimation;
    private Animation PopupAnimation {
        get {
            if(popupAnimation == null){
                popupAnimation = FullScreenPopup.GetComponent<Animation>();
            }
            return popupAnimation;
        }
    }

    private float timeHideAnimation {
        get {
            return PopupAnimation.GetClip (hideAnimationName).length;
        }
    }

    protected float timeShowAnimation {
        get {
            return PopupAnimation.GetClip(showAnimationName).length;
        }
    }

    private float animationTime;
    /// <summary>
    /// The cache treats 0 as "not read yet", so a show clip of zero length is looked up again on
    /// each access.
    /// </summary>
    protected float AnimationTime {
        get {
            if(animationTime == 0) {
                animationTime = PopupAnimation[showAnimationName].length;
            }
            return animationTime;
        }
    }

    private Text headerText;
    private Text HeaderText {
        get {
            if(headerText == null) {
                headerText = FullScreenPopup.transform.Find ("Header/CanvasName/Title").GetComponent<Text >();
            }
            return headerText;
        }
    }

    private GUIButton closeButton {
        get {
            return FullScreenPopup.transform.Find ("ExitButton").GetComponent<GUIButton>();
        }
    }

    public string Title {
        get {
            return HeaderText.text;
        } set {
            HeaderText.text = value;
        }
    }

    private string myName;
    /// <summary>
    /// Stored in its own field, not in the GameObject name that Popup.Name uses.
    /// </summary>
    public string Name {
        get {
            return myName;
        } set {
            myName = value;
        }
    }

    protected virtual void Start () {
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
        closeButton.RealaseEvent += closeButton_RealaseEvent;
    }

    private void LoadingSceneController_OnCloseSceneEvent () {
        closeButton.RealaseEvent -= closeButton_RealaseEvent;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    public override void Hide () {
        StartCoroutine(hide ());
    }

    public override void Show () {
        show ();
    }

    private void closeButton_RealaseEvent(object sender, System.EventArgs e) {
        Hide ();
    }

    /// <summary>
    /// isActive becomes true at once, while the show animation is still running.
    /// </summary>
    private void show() {
        FullScreenPopup.SetActive(true);
        PopupAnimation.Play (showAnimationName);
        isActive = true;
    }

    private void defaultAfterHide() {

    }

    /// <summary>
    /// isActive stays true for the whole hide animation and the AfterHide call, so IsActive reads
    /// true until the popup is fully gone.
    /// </summary>
    private IEnumerator hide() {
        PopupAnimation.Play (hideAnimationName);
        yield return new WaitForSeconds (timeHideAnimation);
        FullScreenPopup.SetActive(false);
        AfterHide ();
        isActive = false;
    }
}

/*
 * Shows a small message popup: Setup writes the text and the callback to run after closing, Show
 * activates the InfoPopup child and plays its show clip. Both Hide and the OK button run the Close
 * coroutine, which animates out, waits for the hide clip's length, deactivates the child, calls
 * the callback and clears isActive. The button handler is attached in Awake and detached on the
 * scene-close event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Torvotor.GUI;


public class InfoPopup : Popup {
	
    private System.Action afterClose = null;
    /// <summary>
    /// A null callback is never stored in place of the default; the getter returns
    /// DefaultAfterClose on every read while afterClose is null.
    /// </summary>
    private System.Action AfterClose {
        get {
            if(afterClose == null) {
                return DefaultAfterClose; 
            }
            return afterClose;
        } set {
            afterClose = value;
        }
    }

    private Text description;
    private Text Description {
        get {
            if(description == null) {
                description = transform.Find ("InfoPopup/Canvas/Info").GetComponent<Text>();
            }
            return description;
        }
    }

    private GUIButton button;
    private GUIButton Button {
        get {
            if(button == null) {
                button = transform.Find ("InfoPopup/OKButton").GetComponent<GUIButton>();
            }
            return button;
        }
    }

    private Animation anim;
    private Animation Anim {
        get {
            if(anim ==  null) {
                anim = transform.Find ("InfoPopup").GetComponent<Animation>();
            }
            return anim;
        }
    }

    private GameObject popup;
    private GameObject Popup {
        get {
            if(popup == null) {
                popup = transform.Find ("InfoPopup").gameObject;
            }
            return popup;
        }
    }

    private Canvas canvas;
    protected Canvas Canvas {
        get {
            if(canvas == null) {
                canvas = transform.FindChild ("InfoPopup/Canvas").GetComponent<Canvas>();
            }
            return canvas;
        }
    }

    private float animationTime {
        get {
            return Anim["hideDefaultPopup"].length;
        }
    }

    /// <summary>
    /// Passing null for afterClose leaves closing to DefaultAfterClose.
    /// </summary>
    public void Setup(string description, System.Action afterClose) {
        Description.text = description;
        AfterClose = afterClose;
        Debug.Log (description);
    }

    public override void Show () {
        Popup.SetActive(true);
        Anim.Play("showDefaultPopup");
		isActive = true;
    }

    public override void Hide () {
        StartCoroutine(Close());
    }

    /// <summary>
    /// Subscribing in Awake means the OK button works even if Show runs before this object's Start.
    /// </summary>
    private void Awake () {
        Button.RealaseEvent += Button_RealaseEvent;
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
    }

    private void LoadingSceneController_OnCloseSceneEvent() {
        Button.RealaseEvent -= Button_RealaseEvent;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    private void Start () {
        // Moves the popup to the main camera's x and y and keeps its own z, so it appears centred
        // in view.
        transform.localPosition = new Vector3 (Camera.main.transform.position.x,Camera.main.transform.position.y, transform.position.z);
    }

    private void Button_RealaseEvent(object sender, System.EventArgs e) {
        StartCoroutine(Close());
    }

    private void Update () {

    }

    private void DefaultAfterClose () {
        Debug.Log ("DefaultAfterClose");
    }

    /// <summary>
    /// Waits for the hide clip's length so the child is deactivated only after the animation has
    /// played.
    /// </summary>
    private IEnumerator Close() {
        Anim.Play("hideDefaultPopup");
        yield return new WaitForSeconds(animationTime);
        Popup.SetActive(false);
        AfterClose();
		isActive = false;
    }
}

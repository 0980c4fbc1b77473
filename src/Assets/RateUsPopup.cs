/*
 * Rate-us popup. Show activates the RateUsPopup child and plays its show animation. Hide plays the
 * hide animation and deactivates the child once that clip's length has passed. Awake moves the
 * popup to the main camera's x and y and hooks four buttons. Yes opens the store page and, like
 * AgainButton, sets GameState.RateUs to false and saves before hiding, while No and the back
 * collider only hide; all these handlers are removed when the loading scene controller closes the
 * scene.
 */
using UnityEngine;
using System.Collections;
using Torvotor.GUI;
using System;

public class RateUsPopup : Popup
{

    GUIButton _backCollider;
    private GUIButton backCollider
    {
        get
        {
            // Uses Unity's overloaded == null, so the FindChild lookup runs again if the cached
            // button is destroyed; the other button getters work the same way.
            if (_backCollider == null)
            {
                _backCollider = transform.FindChild("RateUsPopup/BackCollider").GetComponent<GUIButton>();
            }
            return _backCollider;
        }
    }

    GUIButton _noButton;
    private GUIButton noButton
    {
        get
        {
            if (_noButton == null)
            {
                _noButton = transform.FindChild("RateUsPopup/NoButton").GetComponent<GUIButton>();
            }
            return _noButton;
        }
    }

    GUIButton _yesButton;
    private GUIButton yesButton
    {
        get
        {
            if (_yesButton == null)
            {
                _yesButton = transform.FindChild("RateUsPopup/YesButton").GetComponent<GUIButton>();
            }
            return _yesButton;
        }
    }

    GUIButton _dontAgain;
    private GUIButton dontAgain
    {
        get
        {
            if (_dontAgain == null)
            {
                _dontAgain = transform.FindChild("RateUsPopup/AgainButton").GetComponent<GUIButton>();
            }
            return _dontAgain;
        }
    }


    GameObject popup;
    private GameObject Popup
    {
        get
        {
            if (ReferenceEquals(popup, null)) popup = transform.Find("RateUsPopup").gameObject;
            return popup;
        }
    }

    Animation anim;
    private Animation Anim
    {
        get
        {
            if (ReferenceEquals(anim, null)) anim = transform.Find("RateUsPopup").GetComponent<Animation>();
            return anim;
        }
    }

    /// <summary>
    /// Read from the hide clip on every access, so Close waits exactly the clip's length in
    /// seconds.
    /// </summary>
    private float animationTime { get { return Anim["hideDefaultPopup"].length; } }

    public override void Show()
    {
        Popup.SetActive(true);
        Anim.Play("showDefaultPopup");
        isActive = true;
    }


    /// <summary>
    /// Returns at once; the closing work finishes inside the Close coroutine.
    /// </summary>
    public override void Hide()
    {
        StartCoroutine(Close());
    }

    void Awake()
    {
        // Takes x and y from the main camera and keeps the popup's own z.
        transform.localPosition = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z);
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
        yesButton.RealaseEvent += new EventHandler<System.EventArgs>(yesButton_RealaseEvent);
        noButton.RealaseEvent += new EventHandler<System.EventArgs>(noButton_RealaseEvent);
        backCollider.RealaseEvent += new EventHandler<System.EventArgs>(backCollider_RealaseEvent);
        dontAgain.RealaseEvent += new EventHandler<System.EventArgs>(dontAgain_RealaseEvent);
    }

    void LoadingSceneController_OnCloseSceneEvent()
    {
        // Removing a freshly created delegate works because delegates compare equal when their
        // target and method match.
        yesButton.RealaseEvent -= new EventHandler<System.EventArgs>(yesButton_RealaseEvent);
        noButton.RealaseEvent -= new EventHandler<System.EventArgs>(noButton_RealaseEvent);
        backCollider.RealaseEvent -= new EventHandler<System.EventArgs>(backCollider_RealaseEvent);
        dontAgain.RealaseEvent -= new EventHandler<System.EventArgs>(dontAgain_RealaseEvent);
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    void dontAgain_RealaseEvent(object sender, System.EventArgs e)
    {
        GameManager.Instance.GameState.RateUs = false;
        GameManager.Instance.GameState.Save();
        Hide();
    }

    void backCollider_RealaseEvent(object sender, System.EventArgs e)
    {
        Hide();
    }

    void noButton_RealaseEvent(object sender, System.EventArgs e)
    {
        Hide();
    }

    void yesButton_RealaseEvent(object sender, System.EventArgs e)
    {
        // Opens the store page first, then sets GameState.RateUs to false and saves before hiding.
        Application.OpenURL("https://play.google.com/store/apps/details?id=pl.torvotor.pianobach");
        GameManager.Instance.GameState.RateUs = false;
        GameManager.Instance.GameState.Save();
        Hide();
    }


    IEnumerator Close()
    {
        // The wait below keeps the popup active until the clip has run; only then is it
        // deactivated and isActive cleared.
        Anim.Play("hideDefaultPopup");
        yield return new WaitForSeconds(animationTime);
        Popup.SetActive(false);
        isActive = false;
    }
}

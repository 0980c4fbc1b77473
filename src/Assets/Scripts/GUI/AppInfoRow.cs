/*
 * Shows one installer app entry as a UI row and forwards presses of its get button to clickAction
 * along with the stored InstallerAppInfo. Child widgets are found by path under this transform the
 * first time they are used, then cached. Handlers are attached in Awake. They are detached either
 * when LoadingSceneController announces a scene change or close, or when the row is destroyed, and
 * detaching twice is harmless for C# events.
 */
using UnityEngine;
using Torvotor.Api.Campaign;
using UnityEngine.UI;
using System;
using Torvotor.Api.Installer;

public class AppInfoRow : MonoBehaviour
{

    private Text titleText;

    private int rewardCount = 0;
    private Text rewardCountText;

    private RawImage icon;

    private InstallerAppInfo appinfo;
    public Action<InstallerAppInfo> clickAction;

    private Torvotor.GUI.GUIButton _getButton;


    private void Awake()
    {
        // Lets the row drop its handlers before a scene switch begins, since LoadScene raises this
        // event first.
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
        getButton.RealaseEvent += BuyClick;
    }

    private void OnDestroy()
    {
        getButton.RealaseEvent -= BuyClick;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    private void LoadingSceneController_OnCloseSceneEvent()
    {
        getButton.RealaseEvent -= BuyClick;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    public int RewardCount
    {
        set { this.rewardCount = value; }
    }

    public Text RewardCountText
    {
        get
        {
            if (!rewardCountText)
            {
                rewardCountText = transform.Find("GetButton/Frame/Text").GetComponentInChildren<Text>();
            }
            return rewardCountText;
        }
    }
    public Text TitleText
    {
        get
        {
            if (!titleText)
            {
                titleText = transform.Find("Text").GetComponentInChildren<Text>();
            }
            return titleText;
        }
    }

    public Torvotor.GUI.GUIButton getButton
    {
        get
        {
            if (_getButton == null)
            {
                // Throws if there is no GetButton child, because Find then returns null before
                // GetComponent is called.
                _getButton = transform.Find("GetButton").GetComponent<Torvotor.GUI.GUIButton>();
            }
            return _getButton;
        }
    }

    public RawImage Icon
    {
        get
        {
            if (!icon)
            {
                icon = transform.Find("Image").GetComponent<RawImage>();
            }
            return icon;
        }
    }

    public InstallerAppInfo AppInfo
    {
        get { return appinfo; }
        set { appinfo = value; }
    }

    public void BuyClick(object sender, EventArgs e)
    {
        // Does nothing when no listener is set; appinfo may still be null if AppInfo was never
        // assigned.
        if (clickAction != null)
        {
            clickAction(appinfo);
        }
    }
}

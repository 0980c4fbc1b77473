/*
 * Shrinks the popup to a uniform 0.85 scale once an AdMob banner is available. If one is loaded by
 * Awake it scales at once; otherwise it waits for OnBannerLoaded, whose handler scales and
 * unsubscribes itself, and closing the scene drops both subscriptions.
 */
using UnityEngine;
using Torvotor.Utils;

public class PopupScaler : MonoBehaviour 
{
    // Use this for initialization
	void Awake () 
	{
        if(AdMobManager.Instance.IsBannerLoaded)
        {
            scalePopup();
        }
        else
        {
            AdMobManager.OnBannerLoaded += AdMobManager_OnBannerLoaded;
            LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
        }
	}

    void LoadingSceneController_OnCloseSceneEvent()
    {
        AdMobManager.OnBannerLoaded -= AdMobManager_OnBannerLoaded;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    private void AdMobManager_OnBannerLoaded()
    {
        scalePopup();
        AdMobManager.OnBannerLoaded -= AdMobManager_OnBannerLoaded;
    }

    private void scalePopup()
    {
        transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
    }
}

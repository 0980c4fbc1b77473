/*
 * Runs the main menu scene. Start queues the first-run tutorial, shows a full-screen ad only on
 * the first start, and connects to the campaigner API. Once the campaigner is ready, or reports an
 * error, CheckAdvertPopup advances a saved counter that now and then opens the rate-us popup.
 * Escape closes the topmost open overlay in a fixed order, or quits the app. When the scene
 * closes, the banner is hidden and the handlers hooked on class-level events in Awake and
 * InitTorvotorApi are removed.
 */
using Torvotor.Api;
using Torvotor.Api.Campaign;
using Torvotor.Api.Installer;
using Torvotor.Utils;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;


/*
 Class controlls whole Main menu Scene.
 */

public class MainMenuGUIController : MonoBehaviour {
    private TorvotorApi torvotorApi;
    private Campaigner campaigner;

    /// <summary>
    /// This lookup and the ones below it call FindObjectOfType on every access and cache nothing,
    /// so each use searches the scene again and gets null if no such object exists.
    /// </summary>
    private MenuButtonsController menuButtonsController
    {
        get {
            { return FindObjectOfType<MenuButtonsController>(); }
        }
    }
    private MiniIconsBehaviour miniIconsBehaviour
    {
        get { return FindObjectOfType<MiniIconsBehaviour>();
        }
    }

    private NewAppPopup newAppPopup
    {
        get
        {
             return FindObjectOfType<NewAppPopup>();
        }
    }

    private InfoPopup infoPopup
    {
        get
        {
            return FindObjectOfType<InfoPopup>();
        }
    }

    private Torvotor.Audio.AudioManager audioManager
    {
        get { return FindObjectOfType<Torvotor.Audio.AudioManager>(); }
    }

    private RateUsPopup rateUsPopup
    {
        get { return FindObjectOfType<RateUsPopup>(); }
    }

    private TutorialController tutorialController { get { return FindObjectOfType<TutorialController>(); } }

    private void Awake()
    {
        // The handler removes itself when it fires, so each Awake hooks it for exactly one scene
        // close.
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;

        if (GameManager.Instance.GameState.ShowAds)
        {

        }
    }

    private void Start()
    {
        tutorialMainMenu();

        // The full-screen ad needs all three conditions: this is the first start, ads are enabled,
        // and the ad has already loaded.
        if (GameManager.Instance.IsFirsStart && GameManager.Instance.GameState.ShowAds && AdMobManager.Instance.IsFullScreenLoaded)
        {
            AdMobManager.Instance.ShowFullScreen();
        }

        // Cleared after the check, so later returns to the menu never show the full-screen ad
        // again.
        GameManager.Instance.IsFirsStart = false;
        InitTorvotorApi();
    }

    private void OnBecameVisible()
    {
        // While the tutorial is pending, the banner is skipped here; the tutorial then shows it
        // through AfterTutorialAction.
        if (GameManager.Instance.GameState.ShowAds && !GameManager.Instance.GameSettings.MainMenuTutorial)
        {
            initBanner();
        }
    }

    private void LoadingSceneController_OnCloseSceneEvent()
    {
        if (GameManager.Instance.GameState.ShowAds)
        {
            AdMobManager.Instance.HideBanner();
        }
        FullScreenAdvert.OnAdClicked -= campaigner_OnAdClicked;
        // Removing both handlers stops a closed scene's controller from receiving clicks or close
        // events later.
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    // Update is called once per frame
    void Update()
    {
        // Escape closes only the first open item in this order: tutorial, new-app popup, info
        // popup, rate-us popup; when none is open it quits.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (tutorialController.TutorialIsOpen)
            {
                tutorialController.CloseTutorial();
            }
            else if (newAppPopup.IsActive)
            {
                newAppPopup.Hide();
            }
            else if (infoPopup.IsActive)
            {
                infoPopup.Hide();
            }
            else if (rateUsPopup.IsActive)
            {
                rateUsPopup.Hide();
            }
            else
            {
                LoadingSceneController.CloseApp();
                Application.Quit();
            }
        }
    }

    private void initBanner()
    {
        // Clearing the flag lets OnBecameVisible show the banner directly the next time.
        GameManager.Instance.GameSettings.MainMenuTutorial = false;

        // Checked again because the tutorial can call this method as a callback, bypassing the
        // caller's ad check.
        if (!GameManager.Instance.GameState.ShowAds)
        {
            return;
        }

        if (AdMobManager.Instance.IsBannerLoaded)
        {
            AdMobManager.Instance.ShowBanner();
        }
        else
        {
            // When no banner is loaded yet, it is requested at the bottom of the screen instead of
            // shown.
            AdMobManager.Instance.RequestBanner(GoogleMobileAds.Api.AdPosition.Bottom, GoogleMobileAds.Api.AdSize.SmartBanner);
        }
    }

    private void tutorialMainMenu()
    {
        if (GameManager.Instance.GameSettings.MainMenuTutorial)
        {
            // Steps are shown in the order they are added, and each one points at a child of
            // RewardAds by index (2, 1, 0).
            tutorialController.AfterTutorialAction = initBanner;

            RewardAds rewardAds = FindObjectOfType<RewardAds>();

            GameManager.Instance.GameSettings.Save();

            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(
                FindObjectOfType<MyScoreController>().gameObject,
                "Notes Counter shows you how many notes you have.")
            );
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(
                rewardAds.transform.GetChild(2).gameObject,
                "Click Daily Reward each day to get free notes!")
            ); 
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(
               rewardAds.transform.GetChild(1).gameObject,
                   "Get extra notes! Just download our other apps.")
            ); 
            // The watch-ads step is added only when ads were initialised.
            if (GameManager.Instance.GameSettings.AdsInit)
            {
                tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(
                    rewardAds.transform.GetChild(0).gameObject,
                        "Do you want more free notes? Click here and watch ads. Remember that you need internet access.")
                );
            }
            tutorialController.StartTutorial();

            GameManager.Instance.GameSettings.Save();
        }
    }

    //Advert System. Check with TorvotorAPI. 
    private void CheckAdvertPopup()
    {
        //App goes from Splash Screen, API is ready (data are downloaded from back-end) && [RateUs wil be showed EveryTime]
        if (LoadingSceneController.LastScene == "SplashScreenScene"
            && campaigner.IsReady && GameManager.Instance.GameState.RateUsCounter != 0)
        {
            // Coming from the splash screen with the campaigner ready and a nonzero counter skips
            // the counter and popup entirely.
            return;
        }

        //If count is 15, loop turns back 3->7->15
        //2 Because three increase from 1 on start -> no random stuff take place
        if (GameManager.Instance.GameState.RateUsCounter >= 15)
        {
            // For example, a counter at 15 drops to 2, and the next calls give 3, 4 and so on up
            // to 15. The popup check therefore runs only on the 3rd, 7th and 15th call of each
            // loop.
            GameManager.Instance.GameState.RateUsCounter = 2;
        }
        else
        {
            GameManager.Instance.GameState.RateUsCounter++;
        }

        GameManager.Instance.GameState.Save();


        int i = GameManager.Instance.GameState.RateUsCounter;

        if (i == 3 || i == 7 || i == 15)
        {
            float r = 0;
            // When RateUs is off, r stays 0; since Random.value is never below 0, the popup never
            // shows.
            if (GameManager.Instance.GameState.RateUs)      //Set in CampaignControllers from Web/json
            {
                if (!campaigner.IsReady || !GameManager.Instance.GameState.ShowAds)
                {
                    // Random.value is at most 1, so r = 2 always shows the popup.
                    r = 2;
                }
                else
                {
                    // About half of the qualifying calls show the popup.
                    r = 0.5f;
                }
            }

            if (Random.value < r)       //Random value from (0 - 1.0)
            {
                rateUsPopup.Show();     //Fullscreen dialog for : Rate us
            }
            else
            {
                if (GameManager.Instance.GameState.ShowAds)
                {
                }
            }
        }
    }

    private void InitTorvotorApi()
    {
        //Get instance for campaigner for adds controll
        torvotorApi = TorvotorApi.Instance;
        campaigner = torvotorApi.Campaigner;

        //Call events for campaigner. others reports
        if (campaigner.IsReady)           //If we need to wait for API download (Our Server) or not.
        {
            // When the campaigner is already ready, the check runs at once; otherwise it runs from
            // the Ready or Error callback.
            CheckAdvertPopup();
        }
        else
        {
            // These are assignments, so they replace any callbacks set before.
            campaigner.OnCampaignerReady = Ready;
            campaigner.OnError = Error;
        }

        // Removed again in LoadingSceneController_OnCloseSceneEvent.
        FullScreenAdvert.OnAdClicked += campaigner_OnAdClicked;       //Cross promotion ( Paralel app on Google Play )
    }

    //Send event to analytic by campaing click(report)
    private void campaigner_OnAdClicked(CampaignAppInfo app, System.EventArgs e)
    {
        Analytics.TypeOfEvent typeOfEvent = Analytics.TypeOfEvent.CLICK_ADVERT;
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The analytics event records the clicked app's package name under the key "Click:".
        data.Add("Click:", app.PackageName);
        Analytics.SendEvent(typeOfEvent, data);
    }

    //Method started on Campaigner -> Network activity can start.
    private void Ready()
    {
        CheckAdvertPopup();
    }

    //ERROR Method for EventHandler if net are not ok.
    private void Error(Errors code)
    {
        // The rate-us check runs even when the campaigner fails; the switch below takes no further
        // action for any code.
        CheckAdvertPopup();

        switch (code)
        {
            case Errors.NOT_READY:
                break;

            case Errors.TIME_OUT:
                break;
            default:
                break;
        }
    }
}

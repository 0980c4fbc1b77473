/*
 * Drives scene changes through an intermediate LoadingScene. LoadScene raises OnCloseSceneEvent,
 * records the current scene in static state and opens LoadingScene. The instance in LoadingScene
 * reads the static target in Start, logs an analytics event, unloads unused assets, forces a
 * garbage collection and then loads the target asynchronously while updating a progress bar and a
 * percentage text. Static fields carry the target and previous scene across scene loads, so
 * LoadScene must run before this component's Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/*
 Class is component for Loading Scene.
 */

public class LoadingSceneController : MonoBehaviour
{
    public delegate void CloseSceneEventHandler();

    private static string sceneToLoad = "MainMenuScene";
    private static string lastScene;

    private BarScript progressBar;
    private Text progressText;

    public static event CloseSceneEventHandler OnCloseSceneEvent;


    public static string LastScene
    {
        get
        {
            if (lastScene == null)
            {
                lastScene = "SplashScreenScene";
            }
            return lastScene;
        }
    }

    /// <summary>
    /// Only raises the close event so listeners can unhook; it neither loads a scene nor quits
    /// anything itself.
    /// </summary>
    public static void CloseApp()
    {
        if (OnCloseSceneEvent != null)
        {
            OnCloseSceneEvent();
        }
    }

    public static string CurrentScene
    {
        get
        {
            return SceneManager.GetActiveScene().name;
        }
    }

    // Load the scene specified by sceneToLoad. call from button
    public static void LoadScene(string sceneToLoad)
    {
        if (OnCloseSceneEvent != null)
        {
            OnCloseSceneEvent();
        }

        // Recorded before the switch, so BackToPreviousScene and the analytics event see the scene
        // being left.
        lastScene = SceneManager.GetActiveScene().name;
        LoadingSceneController.sceneToLoad = sceneToLoad;
        SceneManager.LoadScene("LoadingScene");
    }

    private int loadingProgress
    {
        set
        {
            ProgressBar.CurrentValue = value;
            ProgressText.text = value + " %";
        }
    }

    private BarScript ProgressBar
    {
        get
        {
            if (object.ReferenceEquals(progressBar, null))
            {
                progressBar = GameObject.Find("LoadingBar").GetComponent<BarScript>();
            }
            return progressBar;
        }
    }

    private Text ProgressText
    {
        get
        {
            if (object.ReferenceEquals(progressText, null))
            {
                progressText = GameObject.Find("Canvas/Progress").GetComponent<Text>();
            }
            return progressText;
        }
    }

    public static void BackToPreviousScene()
    {
        // If neither LoadScene nor a LastScene read has set it yet, this falls back to the main
        // menu; after a LastScene read it would be SplashScreenScene instead.
        if (object.ReferenceEquals(lastScene, null))
        {
            lastScene = "MainMenuScene";
        }
        LoadScene(lastScene);
    }

    private void Start()
    {
        // start async operation
        if (!object.ReferenceEquals(sceneToLoad, null))
        {

            Analytics.TypeOfEvent typeOfEvent = Analytics.TypeOfEvent.LOADING;
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("CurrentScene", LoadingSceneController.LastScene);
            data.Add("NextScene", LoadingSceneController.sceneToLoad);
            Analytics.SendEvent(typeOfEvent, data);

            StartCoroutine(StartUnloadAssets());
        }
    }

    private IEnumerator StartUnloadAssets()
    {
        // Waits one frame so LoadingScene is shown before the unload work starts.
        yield return 0;

        //Launch Asynchronous (non blocking) Unloading of Assets
        AsyncOperation async = Resources.UnloadUnusedAssets();
        // until operation is done unload unused Assets

        yield return async;
        System.GC.Collect();

        // start another async operation. Loading Scene
        StartCoroutine(LoadNewScene());
    }

    private IEnumerator LoadNewScene()
    {
        // Start an asynchronous operation to load the scene
        AsyncOperation async = Application.LoadLevelAsync(sceneToLoad);

        while (!async.isDone)
        {
            // Converts the 0..1 progress to a whole percent, e.g. 0.456 gives 45; the loop ends
            // once isDone is true, at which point the new scene replaces this one.
            loadingProgress = (int)(async.progress * 100);
            yield return new WaitForEndOfFrame();
        }
    }
}

/*
 * Holds a default app list component and runs the More Apps scene. A preloader shows while
 * MoreAppsGUI generates its list, and the back button or the Escape key returns to the previous
 * scene. When ads are enabled, a banner is shown on visibility and hidden when the scene closes.
 */
using UnityEngine;
using Torvotor.GUI;
using Torvotor.Utils;

public class DefaultApps : MonoBehaviour
{
	public SimpleAppInfo[] Apps;
}

public class MoreAppsController : MonoBehaviour
{
	private PreloaderController preloader;
	private MoreAppsGUI gui;

	/// <summary>
	/// Not cached: every access searches the scene for MoreAppsGUI and its BackButton child.
	/// </summary>
	private GUIButton backButton
	{
		get
		{
			return GameObject.Find("MoreAppsGUI").transform.FindChild("BackButton").GetComponent<GUIButton>();
		}
	}

	#region - Unity methods -
	
	void Awake()
	{
		gui = GetComponent<MoreAppsGUI>();
		preloader = FindObjectOfType<PreloaderController>();

		gui.onGenerateListStart += startLoading;
		gui.onGenerateListEnd += endLoading;

		backButton.RealaseEvent += backButton_RealaseEvent;

		LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
	}
	
	/// <summary>
	/// Unity calls this when a renderer on this object becomes visible to any camera.
	/// </summary>
	void OnBecameVisible()
	{
		if(GameManager.Instance.GameState.ShowAds)
		{
			AdMobManager.Instance.ShowBanner();
		}
	}
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			LoadingSceneController.BackToPreviousScene();
		}
	}
	#endregion

	private void startLoading()
	{
		preloader.IsActive = true;
	}

	private void endLoading()
	{
		preloader.IsActive = false;
	}

	void LoadingSceneController_OnCloseSceneEvent ()
	{
		if(GameManager.Instance.GameState.ShowAds)
		{
			AdMobManager.Instance.HideBanner();
		}

		gui.onGenerateListStart -= startLoading;
		gui.onGenerateListEnd -= endLoading;
		
		backButton.RealaseEvent -= backButton_RealaseEvent;

		LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
	}

	private void backButton_RealaseEvent(object sender, System.EventArgs e)
	{
		LoadingSceneController.BackToPreviousScene();
	}
}

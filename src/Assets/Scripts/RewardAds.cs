/*
 * Runs the main menu's three free-note buttons and detaches every handler when the loading scene
 * closes. The ad and daily buttons add notes to MyScoreController.NotesPoints, save the game state
 * right away and report through the shared info popup. The other apps button fills NewAppPopup
 * with one row for each installer app.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using Torvotor.Api.Installer;
using Torvotor.GUI;
using UnityEngine;

/// <summary>
/// The main menu's free notes: its children are the rewarded ad (0), our other apps (1) and the daily reward (2).
/// </summary>
public class RewardAds : MonoBehaviour
{
	#region Fields
	private const string APP_ROW_PATH = "Prefabs/MainMenuScene/AppInfoRow";

	private InfoPopup infopopup;
	#endregion

	#region Properties
	public InfoPopup Infopopup
	{
		get
		{
			// Found on first use and cached, so later reads return the same popup.
			if (object.ReferenceEquals(infopopup, null))
			{
				infopopup = FindObjectOfType<InfoPopup>();
			}
			return infopopup;
		}
	}

	/// <summary>
	/// These buttons are looked up by child index on every access, so reordering the children
	/// changes which handler each button gets.
	/// </summary>
	private GUIButton WatchAdButton { get { return transform.GetChild(0).GetComponent<GUIButton>(); } }

	private GUIButton OtherAppsButton { get { return transform.GetChild(1).GetComponent<GUIButton>(); } }

	private GUIButton DailyRewardButton { get { return transform.GetChild(2).GetComponent<GUIButton>(); } }
	#endregion

	#region Methods
	void Awake()
	{
		WatchAdButton.RealaseEvent += WatchAd_RealaseEvent;
		OtherAppsButton.RealaseEvent += OtherApps_RealaseEvent;
		DailyRewardButton.RealaseEvent += DailyReward_RealaseEvent;
		// The handler below removes this static subscription along with the three button handlers.
		LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
	}

	private void LoadingSceneController_OnCloseSceneEvent()
	{
		WatchAdButton.RealaseEvent -= WatchAd_RealaseEvent;
		OtherAppsButton.RealaseEvent -= OtherApps_RealaseEvent;
		DailyRewardButton.RealaseEvent -= DailyReward_RealaseEvent;
		LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
	}

	private void WatchAd_RealaseEvent(object sender, EventArgs e)
	{
		if (!Advertisement.IsReady(Constants.Ads.REWARDED_ADS_ID))
		{
			showInfo("No video available now. Try again later.");
			return;
		}
		Advertisement.Show(Constants.Ads.REWARDED_ADS_ID, new ShowOptions { resultCallback = result =>
		{
			// Only a finished view pays; a skipped or failed view ends without notes or a message.
			if (result == ShowResult.Finished)
			{
				MyScoreController.NotesPoints += Constants.Others.ADS_REWARD;
				GameManager.Instance.GameState.Save();
				showInfo("You got " + Constants.Others.ADS_REWARD + " notes!");
			}
		} });
	}

	private void DailyReward_RealaseEvent(object sender, EventArgs e)
	{
		// This is the local date as yyyy-MM-dd. Any stored value that differs from today's string
		// grants the reward.
		string today = DateTime.Today.ToString("yyyy-MM-dd");
		if (GameManager.Instance.GameState.DailyRewardDay == today)
		{
			showInfo("You have got your daily reward. Come back tomorrow!");
			return;
		}
		// The day is stamped before the points are added, and both are saved in one Save, so a
		// second press on the same day fails the check above.
		GameManager.Instance.GameState.DailyRewardDay = today;
		MyScoreController.NotesPoints += Constants.Others.DAILY_REWARD;
		GameManager.Instance.GameState.Save();
		showInfo("You got " + Constants.Others.DAILY_REWARD + " notes!");
	}

	/// <summary>Lists our other apps, each with a Get button that opens its store page.</summary>
	private void OtherApps_RealaseEvent(object sender, EventArgs e)
	{
		NewAppPopup popup = FindObjectOfType<NewAppPopup>();
		List<AppInfoRow> rows = new List<AppInfoRow>();
		foreach (InstallerAppInfo app in AppInstaller.Instance.Apps.Values)
		{
			AppInfoRow row = Instantiate(Resources.Load<AppInfoRow>(APP_ROW_PATH));
			row.AppInfo = app;
			row.TitleText.text = app.AppName;
			// Every row offers the same ADS_REWARD as the rewarded ad, and a click on it only
			// opens the app's store URL.
			row.RewardCount = Constants.Others.ADS_REWARD;
			row.RewardCountText.text = "+" + Constants.Others.ADS_REWARD;
			row.clickAction = info => Application.OpenURL(info.Store.StoreUrl);
			rows.Add(row);
		}
		popup.PopupList.ClearList();
		popup.Results = rows;
		popup.Show();
	}

	private void showInfo(string description)
	{
		Infopopup.Setup(description, null);
		Infopopup.Show();
	}
	#endregion
}

/*
 * Drives the scores screen. Awake finds its UI objects by hierarchy path, wires the button release
 * events and the GamePlatform callbacks, and the scene-close handler detaches them again. Each
 * main button goes through showPanel, which plays the hide animations, marks the screen WAITING,
 * and after the clip length runs the chosen action. Ranking and achievements load asynchronously;
 * loading, canceled and loaded flags decide whether arriving data opens its view or is only cached
 * for the next visit. currentPanel records the open view so Escape and Back know what to close,
 * and closing returns through showDefaultPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Torvotor.Games;
using Torvotor.GUI;

public class ScoreGUIControllerNew : MonoBehaviour
{
	/// <summary>
	/// Which view is open; BackAction switches on it. WAITING covers the hide animation, before the
	/// pending action has run.
	/// </summary>
	private enum PANELS
	{
		DEFAULT,
		STATISTICS,
		ACHIEVEMENTS,
		BEST_RESULTS,
		RANKING,
		WAITING,
		MY_RANK,
	}

	/// <summary>
	/// Titles assigned to the lazily found popups.
	/// </summary>
	private const string RANKING_POPUP = "RANKING";
	private const string MY_RESULT_POPUP = "MYRESULT";
	private const string MENU_POPUP = "MENU";
	private const string RANK_POPUP = "RANK";
	/// <summary>
	/// Leaderboard id passed to LoadFriendsWorldsScore when the ranking is requested.
	/// </summary>
	private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

    private const string INFO_POPUP_PREFAB_PATH = "Prefabs/InfoPopup";

	/// <summary>
	/// Fallback avatar, used when the player has no icon path or the download reports an error.
	/// </summary>
	public Texture2D no_avatar;

	private RankListFullScreenPopup statisticsPopup;
	private RankDoubleListFullScreenPopup rankPopup;
	private MyResutlListFullScreenPopup myResultsPopup;
	private VerticalSliderList achievementsList;
    private InfoPopup infoPopup;

	/// <summary>
	/// Length of the hide_buttons clip, read in Awake; hideMainPanel waits this long before running
	/// the chosen action.
	/// </summary>
	private float hideMainButtonsAnimationTime;

	private Animation mainButtons_animation;
	private Animation mainPanel_animation;
	private RawImage mainAvatar;
	private GameObject mainButtons;
	private GameObject mainButtonsObject;
	private GameObject achievemets;
	private GameObject myRank;
	private Transform achievementParent;

	private PANELS currentPanel;

	private GUIButton RankingButton;
	private GUIButton AchievementsButton;
	private GUIButton MyResultsButton;
	private GUIButton StatisticsButton;
	private GUIButton BackButton;

	private GameObject MyScoreButton;
	
	private PreloaderController preloader;

	/// <summary>
	/// Set once data has been shown or cached; while true, loadRanking and loadAchievement open
	/// their views at once without contacting the platform.
	/// </summary>
	private bool isAchievementsLoaded;
	private bool isLeaderboardLoaded;
	private bool gotMyRank;
	private bool isSlideMenu;
	/// <summary>
	/// Set by either score callback; dataListener checks it after its 30 second wait.
	/// </summary>
	private bool receivedData;
	/// <summary>
	/// Keeps a second dataListener from starting while one is already counting down.
	/// </summary>
	private bool isDataListener;
	/// <summary>
	/// The ranking popup opens only after both of these are true, whichever callback arrives last.
	/// </summary>
	private bool gotFriendsScore;
	private bool gotWorldScore;

	/// <summary>
	/// Set by showDefaultPanel while a load is in flight, so the result is cached but its view is
	/// not opened over the default screen; re-entering the load clears it.
	/// </summary>
	private bool isRankingPopupCanceled;
	private bool isRankingLoading;
	private bool isAchievementCanceled;
	private bool isAchievementLoading;
	/// <summary>
	/// Running hide coroutine, kept so BackAction can stop it during WAITING and the pending action
	/// never runs.
	/// </summary>
	private IEnumerator hidingMainPanel;

	/// <summary>
	/// Finds the scene's popup on first access only, and hooks afterHidePopup so hiding it returns
	/// to the default view and restores the MyScore button.
	/// </summary>
	private RankListFullScreenPopup StatisticsPopup
	{
		get 
		{
			if(ReferenceEquals(statisticsPopup, null))
			{
				statisticsPopup = FindObjectOfType<RankListFullScreenPopup>();
				statisticsPopup.AfterHide = afterHidePopup;
				statisticsPopup.Title = RANK_POPUP;
			}

			return statisticsPopup;
		}
	}

	/// <summary>
	/// Same lazy lookup as StatisticsPopup; both score callbacks write their user lists into this
	/// popup.
	/// </summary>
	private RankDoubleListFullScreenPopup RankPopup
	{
		get 
		{
			if(ReferenceEquals(rankPopup, null))
			{
				rankPopup = FindObjectOfType<RankDoubleListFullScreenPopup>();
				rankPopup.AfterHide = afterHidePopup;
				rankPopup.Title = RANKING_POPUP;
			}
			
			return rankPopup;
		}
	}

	/// <summary>
	/// Same lazy lookup; its Results are filled once in Awake through createMyResultsPopup.
	/// </summary>
	private MyResutlListFullScreenPopup MyResultsPopup
	{
		get 
		{
			if(ReferenceEquals(myResultsPopup, null))
			{
				myResultsPopup = FindObjectOfType<MyResutlListFullScreenPopup>();
				myResultsPopup.AfterHide = afterHidePopup;
				myResultsPopup.Title = "MY RESULTS";
			}
			
			return myResultsPopup;
		}
	}

	/// <summary>
	/// Found by path under the UI object rather than by type; achievement rows are appended to this
	/// list.
	/// </summary>
	private VerticalSliderList AchievementsList
	{
		get 
		{
			if(ReferenceEquals(achievementsList, null))
			{
				achievementsList = GameObject.Find("UI").transform.Find("ListObject/Achievements/List").GetComponent<VerticalSliderList>();
			}
			
			return achievementsList;
		}
	}

    /// <summary>
    /// Uses an instance already in the scene if there is one; Unity's bool conversion is false when
    /// none is found, and then the prefab is loaded from Resources and instantiated.
    /// </summary>
    private InfoPopup InfoPopup
    {
        get
        {
            if (ReferenceEquals(infoPopup, null))
            {
                infoPopup = FindObjectOfType<InfoPopup>();
                if (!infoPopup)
                {
                    infoPopup = Instantiate(Resources.Load<InfoPopup>(INFO_POPUP_PREFAB_PATH));
                }
            }

            return infoPopup;
        }
    }

    /// <summary>
    /// Not cached: every access searches the scene again.
    /// </summary>
    private TutorialController tutorialController
    {
        get
        {
            return FindObjectOfType<TutorialController>();
        }
    }

	/// <summary>
	/// Write-only; a null texture is replaced by no_avatar.
	/// </summary>
	private Texture2D AvatarTexture
	{
		set 
		{
			if(value == null)
			{
				mainAvatar.texture = no_avatar;
			}
			else
			{
				mainAvatar.texture = value;
			}
		}
	}

	/// <summary>
	/// Runs before Start, so mainAvatar and the buttons exist before Start loads the avatar.
	/// findButtons must run before the event subscriptions at the end.
	/// </summary>
	private void Awake()
	{
		var ui = GameObject.Find("UI").transform;

		mainButtonsObject = ui.Find("ListObject/MainButtonsObject").gameObject;
		mainButtons = ui.Find("ListObject/MainButtonsObject/MainButtons").gameObject;
		mainButtons_animation = mainButtons.GetComponent<Animation>();
		// Indexes the clip by name; this length becomes the delay in hideMainPanel.
		hideMainButtonsAnimationTime = mainButtons_animation["hide_buttons"].length;

		mainPanel_animation = ui.Find("ListObject/Panel/Panels").GetComponent<Animation>();

		mainAvatar = mainButtons.transform.Find("StatisticsButtonObject/StatisticsButton/Canvas/avatarObject/avatar").GetComponent<RawImage>();

		achievementParent = ui.Find("ListObject/Achievements/List/Rows");

		achievemets = ui.Find("ListObject/Achievements").gameObject;

		findButtons();

		createMyResultsPopup();

		preloader = PreloaderController.createPreloader();

		// These are plain assignments, so each replaces whatever handler GamePlatform held before;
		// the scene-close handler sets them back to null.
		GamePlatform.Instance.OnSignInError = OnSignInError;
		GamePlatform.Instance.OnPlatformReady = PlatformReady;
		GamePlatform.Instance.OnFriendsScoreLoaded = onGotFriendsScore;
		GamePlatform.Instance.OnWorldScoreLoaded = onGotWorldScore;
		GamePlatform.Instance.OnAchievementsLoaded = OnAchievementLoaded;
		GamePlatform.Instance.OnGotResultError = ResultsCode;
		GamePlatform.Instance.OnGotAvatar = setAvatar;
		GamePlatform.Instance.OnLeaderboardLoaded = OnLeaderboardLoaded;

		// Teardown runs when the loading controller closes the scene.
		LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;

		// Buttons events
		StatisticsButton.RealaseEvent += StatisticsButton_RealaseEvent;
		MyResultsButton.RealaseEvent += MyResultsButton_RealaseEvent;
		RankingButton.RealaseEvent += RankingButton_RealaseEvent;
		AchievementsButton.RealaseEvent += AchievementsButton_RealaseEvent;
		BackButton.RealaseEvent += BackButton_RealaseEvent;
	}

	/// <summary>
	/// Undoes every subscription made in Awake, then removes itself from the static event so it
	/// does not run again for this instance.
	/// </summary>
	private void LoadingSceneController_OnCloseSceneEvent()
	{
		StatisticsButton.RealaseEvent -= StatisticsButton_RealaseEvent;
		MyResultsButton.RealaseEvent -= MyResultsButton_RealaseEvent;
		RankingButton.RealaseEvent -= RankingButton_RealaseEvent;
		AchievementsButton.RealaseEvent -= AchievementsButton_RealaseEvent;
		BackButton.RealaseEvent -= BackButton_RealaseEvent;

		GamePlatform.Instance.OnSignInError = null;
		GamePlatform.Instance.OnPlatformReady = null;
		GamePlatform.Instance.OnFriendsScoreLoaded = null;
		GamePlatform.Instance.OnWorldScoreLoaded = null;
		GamePlatform.Instance.OnAchievementsLoaded = null;
		GamePlatform.Instance.OnGotResultError = null;
		GamePlatform.Instance.OnGotAvatar = null;
		GamePlatform.Instance.OnLeaderboardLoaded = null;

		LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
	}

	/// <summary>
	/// A connected player's avatar is fetched asynchronously; otherwise the fallback is shown at
	/// once.
	/// </summary>
	private void Start()
	{
		if(!GamePlatform.Instance.IsPlayerConnected)
		{
			AvatarTexture = no_avatar;
		}
		else
		{
			setAvatar();
		}

		tutorialScores();
	}

	/// <summary>
	/// Escape behaves exactly like the Back button.
	/// </summary>
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			BackAction();
		}
	}

	private void findButtons()
	{
		var ui = GameObject.Find("UI").transform;
		MyScoreButton = ui.Find("ListObject/Buttons/MyScore").gameObject;
		BackButton = ui.Find("ListObject/Buttons/BackButton").GetComponent<GUIButton>();
		var mainButtons = ui.Find("ListObject/MainButtonsObject/MainButtons");

		StatisticsButton = mainButtons.Find("StatisticsButtonObject/StatisticsButton").GetComponent<GUIButton>();
		MyResultsButton = mainButtons.Find("MyResultButtonObject/MyResultButton").GetComponent<GUIButton>();
		AchievementsButton = mainButtons.Find("AchievementButtonObject/AchievementButton").GetComponent<GUIButton>();
		RankingButton =  mainButtons.Find("RankingButtonObject/RankingButton").GetComponent<GUIButton>();
	}

	/// <summary>
	/// An open tutorial takes priority and consumes the press. From DEFAULT the scene is left;
	/// every other view is closed and the state goes back to DEFAULT.
	/// </summary>
	private void BackAction()
	{
        if (tutorialController.TutorialIsOpen)
        {
            tutorialController.CloseTutorial();
            return;
        }

		switch(currentPanel)
		{
			case PANELS.DEFAULT: 
				LoadingSceneController.LoadScene("MainMenuScene"); 
				return;
			case PANELS.STATISTICS:
				hideStatisticsPopup();
				break;
			case PANELS.BEST_RESULTS:
				hideMyResultsPopup();
				break;
			case PANELS.MY_RANK:
				hideMyRankPanel();
				break;
			case PANELS.ACHIEVEMENTS:
				hideAchievementPanel();
				break;
			case PANELS.RANKING:
				hideRankingPopup();
				break;
			case PANELS.WAITING:
				// Stopping the hide coroutine keeps the pending action from opening a view after
				// the user has already backed out.
				StopCoroutine(hidingMainPanel);
				showDefaultPanel();
				break;
		}

		// Set at once; showMainPanelCoroutine also sets DEFAULT once its animations start.
		currentPanel = PANELS.DEFAULT;
	}

	private void hideStatisticsPopup()
	{
		StatisticsPopup.Hide();
	}

	private void hideRankingPopup()
	{
		RankPopup.Hide();
	}

	private void hideMyResultsPopup()
	{
		MyResultsPopup.Hide();
		// Restores the default view and the MyScore button right after hiding.
		afterHidePopup();
	}

	private void startDataListener()
	{
		// Only one timeout runs at a time. receivedData is reset here, so only callbacks arriving
		// after this point count as data.
		if(!isDataListener)
		{
			isDataListener = true;
			receivedData = false;
			StartCoroutine(dataListener());
		}
	}

	private void setAvatar()
	{
		// A null IconPath is handled inside getAvatarFrom, which then shows no_avatar.
		StartCoroutine(getAvatarFrom(GamePlatform.Instance.Player.IconPath));
	}

	private void showCanceledPopup()
	{
        InfoPopup.Setup("Sign in canceled", null);
        InfoPopup.Show();
	}
	
	private void showErrorPopup()
	{
        InfoPopup.Setup("Check internet connection and try again", null);
        InfoPopup.Show();
	}

    private void hideInfoPopup()
    {
        InfoPopup.Hide();
    }

	private void showPanel(Action action)
	{
		// The coroutine is stored before it starts so BackAction can stop it. WAITING is set
		// immediately, so a Back press during the animation lands in that case.
		hidingMainPanel = hideMainPanel(action);
		StartCoroutine(hidingMainPanel);
		currentPanel = PANELS.WAITING;
	}

	/// <summary>
	/// Delay in seconds before the show animations play; every caller here passes 0.
	/// </summary>
	private void showMainPanel(float time = 0)
	{
		StartCoroutine(showMainPanelCoroutine(time));
	}

	private void showDefaultPanel()
	{
		// In-flight loads are not stopped. They are only flagged, so their callbacks cache the
		// data without opening a view.
		if(isAchievementLoading)
		{
			isAchievementCanceled = true;
		}

		if(isRankingLoading)
		{
			isRankingPopupCanceled = true;
		}

		showMainPanel(0);
	}

	private void showMyRankPanel()
	{
		// The MY_RANK view is the myRank object switched on; hideMyRankPanel switches it off and
		// returns to default.
		myRank.SetActive(true);
		
		currentPanel = PANELS.MY_RANK;
	}

	private void hideMyRankPanel()
	{
		myRank.SetActive(false);
		
		showDefaultPanel();
	}

	private void generateFakeLeaderboardOld()
	{
		List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
		var users = new List<GPUser>();

		// Even indices get a null icon path and take the no_avatar branch below; odd indices get a
		// URL and take the download branch.
		for(int i = 0; i < 12; i++)
		{
			string ip;
			if(i%2 == 0)
			{
				ip = null;
			}
			else
			{
				ip = "https://avatars.example/photo.jpg";
			}

			GPUser a = new GPUser("nazwa_" + i, (i * 100).ToString(), i + 1, i * 12f, "point" + i, ip);
			users.Add(a);
		}

		var url = "https://avatars.example/photo.jpg";

		int n = 0;

		Texture[] avatars = new Texture[users.Count];

		foreach(var user in users)
		{
			if(user.IconPath != null)
			{
				avatars[n] = GamePlatform.Instance.getTextureFromUrl(user.IconPath, null);
			}
			else
			{
				avatars[n] = no_avatar;
			}

			Dictionary<string, string> result = new Dictionary<string, string>();

			result.Add("name", user.Name);
			result.Add("score", user.Score.Points.ToString());
			result.Add("rank", user.Score.Rank.ToString());
			
			list.Add(result);
			
			n++;
		}

		// The twelve-user list is cleared before the three-user pass fills it again.
		list.Clear();

		var users2 = new List<GPUser>();
		
		for(int i = 0; i < 3; i++)
		{
			string ip;
			if(i%2 == 0)
			{
				ip = null;
			}
			else
			{
				ip = "https://avatars.example/photo.jpg";
			}

			GPUser a = new GPUser("nazwa_" + i, (i * 100).ToString(), i + 1, i * 12f, "point" + i, ip);
			users2.Add(a);
		}
		
		url = "https://avatars.example/photo.jpg";
		
		n = 0;
		
		Texture[] avatars2 = new Texture[users2.Count];
		
		foreach(var user in users2)
		{
			if(user.IconPath != null)
			{
				avatars2[n] = GamePlatform.Instance.getTextureFromUrl(user.IconPath, null);
			}
			else
			{
				avatars2[n] = no_avatar;
			}
			
			Dictionary<string, string> result = new Dictionary<string, string>();
			
			result.Add("name", user.Name);
			result.Add("score", user.Score.Points.ToString());
			result.Add("rank", user.Score.Rank.ToString());
			
			list.Add(result);
			
			n++;
		}
		
		isLeaderboardLoaded = true;
	}

	private void generateFakeLeaderboard()
	{
		var users = new List<GPUser>();

		for(int i = 0; i < 12; i++)
		{
			string ip;
			if(i%2 == 0)
			{
				ip = null;
			}
			else
			{
				ip = "https://avatars.example/photo.jpg";
			}

			GPUser a = new GPUser("nazwa_" + i, (i * 100).ToString(), i + 1, i * 12f, "point" + i, ip);
			users.Add(a);
		}

		// GetRange(1, 6) takes indices 1 to 6 (nazwa_1 to nazwa_6) for the first list; GetRange(1,
		// 2) takes indices 1 and 2 for the second.
		RankPopup.FirstListOfUsers = users.GetRange(1, 6);
		RankPopup.SecondListOfUsers = users.GetRange(1, 2);
		
		isLeaderboardLoaded = true;
	}

	private void generateFakeAchievementList()
	{
		var achievementPrefabPath = "Prefabs/Popups/Rows/AchievementCanvasRow";
		var  achievements = new List<GPAchievement>();

		// Even indices become hidden and odd ones unlocked, so five of the ten (1, 3, 5, 7, 9) are
		// unlocked, matching unlockedCount below.
		for(int i = 0; i < 10; i++)
		{
			var id = i.ToString();
			var name = "achievement_" + i;
			var description = "this is achievement " + i;

			GPAchievement achievement = new GPAchievement();
			achievement.Id = id;
			achievement.Name = name;
			achievement.type = GPAchievement.Achievement_type.TYPE_STANDARD;
			achievement.Description = description;
			achievement.ImageURL = "https://images.example/achievement.png";

			if(i%2 == 0)
			{
				achievement.State = GPAchievement.Achievement_state.STATE_HIDDEN;
			}
			else
			{
				achievement.State = GPAchievement.Achievement_state.STATE_UNLOCKED;
			}
			
			achievements.Add(achievement);
		}

		foreach(var achievement in achievements)
		{
			var go = Instantiate(Resources.Load<AchievementRowController>(achievementPrefabPath));
			go.Achievement = achievement;

            go.InfoPopup = InfoPopup;

			AchievementsList.AddElementToList(go.transform);
			// Resets the row to unit scale after it is added to the list.
			go.transform.localScale = new Vector3(1, 1, 1);
		}

		var unlockedCount = 5;

		GameManager.Instance.GameState.UnlockedAchievements = unlockedCount;

		isAchievementsLoaded = true;
	}

	private void showRankingPopup()
	{
		// MyScore stays hidden while the popup is open; afterHidePopup shows it again.
		MyScoreButton.gameObject.SetActive(false);

		RankPopup.Show();
		
		currentPanel = PANELS.RANKING;
	}

	private void showAchievementPanel()
	{
		// The achievements view replaces the main buttons; hideAchievementPanel switches them back
		// on.
		mainButtonsObject.SetActive(false);
		achievemets.SetActive(true);

		currentPanel = PANELS.ACHIEVEMENTS;
	}

	private void hideAchievementPanel()
	{
		hideAchievement();
		mainButtonsObject.SetActive(true);
		showDefaultPanel();
	}

	private void hideAchievement()
	{
		achievemets.SetActive(false);
	}

	private void loadRanking()
	{
		// Cached data opens the popup at once. A disconnected player gets the main panel back plus
		// the sign-in prompt. A repeat request during a load clears the cancel flag, so the
		// pending callbacks open the popup. Otherwise the preloader, the request and the 30 second
		// timeout start.
		if(!isLeaderboardLoaded)
		{
			if(GamePlatform.Instance.IsPlayerConnected)
			{
				if(!isRankingLoading)
				{
					preloader.IsActive = true;
					GamePlatform.Instance.LoadFriendsWorldsScore(LEADERBOARD_ID);
					startDataListener();
					isRankingLoading = true;
				}
				else
				{
					isRankingPopupCanceled = false;
				}
			}
			else
			{
				showMainPanel();
				OnSignInError();
			}
		}
		else
		{
			showRankingPopup();
		}
	}

	private void loadAchievement()
	{
		// Same decision order as loadRanking, using the achievement flags.
		if(!isAchievementsLoaded)
		{
			if(GamePlatform.Instance.IsPlayerConnected)
			{
				if(!isAchievementLoading)
				{
					preloader.IsActive = true;
					GamePlatform.Instance.LoadAchievements();
					startDataListener();
					isAchievementLoading = true;
				}
				else
				{
					isAchievementCanceled = false;
				}
			}
			else
			{
				showMainPanel();
				OnSignInError();
			}
		}
		else
		{
			showAchievementPanel();
		}
	}

	private void createMyResultsPopup()
	{
		// Runs once from Awake; the popup is given whatever GameManager holds at that moment.
		MyResultsPopup.Results = GameManager.Instance.Results;
	}

	private void showMyResults()
	{
		currentPanel = PANELS.BEST_RESULTS;
		MyScoreButton.gameObject.SetActive(false);
		MyResultsPopup.Show();
	}

	private void showStatisticsPopup()
	{
		currentPanel = PANELS.STATISTICS;
		MyScoreButton.gameObject.SetActive(false);
		StatisticsPopup.Show();
	}

	/// <summary>
	/// AfterHide target for the popups: returns to the default view and shows MyScore again.
	/// </summary>
	private void afterHidePopup()
	{
		showDefaultPanel();

		MyScoreButton.gameObject.SetActive(true);
	}

	private void tutorialScores()
    {
        // Shows only once: the setting is cleared and saved before the steps are queued.
        if (GameManager.Instance.GameSettings.ScoresTutorial)
        {
            var mainButtons = FindObjectOfType<MainButtonsBehaviour>();
            GameManager.Instance.GameSettings.ScoresTutorial = false;
            GameManager.Instance.GameSettings.Save();
            // Steps point at children 1 to 4 of the first child of the MainButtonsBehaviour
            // object, so reordering that hierarchy changes which button each step highlights.
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(mainButtons.transform.GetChild(0).GetChild(1).gameObject, "See your current rank.", true, false));
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(mainButtons.transform.GetChild(0).GetChild(2).gameObject, "Check your best scores.", true, false));
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(mainButtons.transform.GetChild(0).GetChild(3).gameObject, "How good are you? Compare scores with friends and other players.", true, false));
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(mainButtons.transform.GetChild(0).GetChild(4).gameObject, "Check how many achievements you have already gained.", true, false));
            tutorialController.StartTutorial();
        }
    }

	#region CALLBACKS
	private void showRanking()
	{
		showPanel(loadRanking);
	}

	private void showAchievements()
	{
		showPanel(loadAchievement);
	}

	private void showMyRank()
	{
		showPanel(showMyRankPanel);
	}

	private void OnAchievementLoaded()
	{
		var achievements = GamePlatform.Instance.Achievements;

		// Rows are built one per frame in addAchievements; the view opens when that coroutine
		// finishes.
		StartCoroutine(addAchievements(achievements));
	}

	private void PlatformReady(bool state)
	{
		// On success the GPSIcon is disabled and the avatar refetched; on failure only the
		// preloader is hidden.
		if(state)
		{
			FindObjectOfType<GPSIcon>().Enable = false;
			setAvatar();
		}
		else
		{
			preloader.IsActive = false;
		}
	}

	private void OnSignInError()
	{
        // Passes Connect as the popup's action, giving the player a way to retry sign-in.
        InfoPopup.Setup("Sign in required", GamePlatform.Instance.Connect);
        InfoPopup.Show();
	}

	/// <summary>
	/// Friends fill the first list. If world scores came first, this call completes the load:
	/// preloader off, result cached, loading cleared, popup opened unless canceled.
	/// </summary>
	private void onGotFriendsScore(GPLeaderboard leaderboard)
	{
		receivedData = true;

		RankPopup.FirstListOfUsers = leaderboard.getUsers();

		gotFriendsScore = true;

		if(gotFriendsScore && gotWorldScore)
		{
			preloader.IsActive = false;
			isLeaderboardLoaded = true;
			isRankingLoading = false;

			if(!isRankingPopupCanceled)
			{
				showRankingPopup();
			}
		}
	}

	/// <summary>
	/// Mirror of onGotFriendsScore for the second list; either one may arrive last and finish the
	/// load.
	/// </summary>
	private void onGotWorldScore(GPLeaderboard leaderboard)
	{
		receivedData = true;
		
		RankPopup.SecondListOfUsers = leaderboard.getUsers();

		gotWorldScore = true;

		if(gotFriendsScore && gotWorldScore)
		{
			preloader.IsActive = false;
			isLeaderboardLoaded = true;
			isRankingLoading = false;

			if(!isRankingPopupCanceled)
			{
				showRankingPopup();
			}
		}
	}

	private void ResultsCode(int obj)
	{
		// Code 0 shows the sign-in-canceled message; any other code shows the connection error.
		switch(obj)
		{
			case (0): showCanceledPopup(); break;
			default: showErrorPopup(); break;
		}
	}

	/// <summary>
	/// One leaderboard fills both lists; the second call sees both flags set and completes the
	/// load.
	/// </summary>
	private void OnLeaderboardLoaded(GPLeaderboard leaderboard)
	{
		onGotWorldScore(leaderboard);
		onGotFriendsScore(leaderboard);
	}
	#endregion

	#region IENUMERATORS
	
	private IEnumerator dataListener()
	{
		// After 30 seconds the preloader is hidden only if neither score callback has fired since
		// startDataListener.
		yield return new WaitForSeconds(30);

		isDataListener = false;
		if(!receivedData)
		{
			preloader.IsActive = false;
		}
	}
		
	private IEnumerator hideMainPanel(Action afterHide)
	{
		mainPanel_animation.Play("hide_panel");
		mainButtons_animation.Play("hide_buttons");
	
		yield return new WaitForSeconds(hideMainButtonsAnimationTime);
		
		// Runs only if the coroutine was not stopped by BackAction during the wait.
		afterHide();
	}

	private IEnumerator showMainPanelCoroutine(float time)
	{
		yield return new WaitForSeconds(time);

		mainButtons_animation.Play("show_buttons");
		mainPanel_animation.Play("show_panel");

		currentPanel = PANELS.DEFAULT;
	}

	private IEnumerator addAchievements(Dictionary<string, GPAchievement> achievements)
	{
		// Counts unlocked entries while the rows are built; for example, three achievements with
		// two unlocked give UnlockedAchievements = 2 after three frames.
		int unlockedCount = 0;
		
		var achievementPrefabPath = "Prefabs/Popups/Rows/AchievementCanvasRow";

		foreach(var achievement in achievements)
		{
			var a = achievement.Value;

			var go = Instantiate(Resources.Load<AchievementRowController>(achievementPrefabPath));
			// Routes the achievement's image-ready notification to its row, so the icon is filled
			// in when it arrives.
			a.OnImageReady = go.imageReady;
			go.Achievement = a;

            go.InfoPopup = InfoPopup;

			AchievementsList.AddElementToList(go.transform);
			go.transform.localScale = new Vector3(1, 1, 1);

			if(a.State == GPAchievement.Achievement_state.STATE_UNLOCKED)
			{
				unlockedCount++;
			}

			// One row per frame spreads the prefab instantiation over several frames.
			yield return new WaitForEndOfFrame();
		}

		GameManager.Instance.GameState.UnlockedAchievements = unlockedCount;
		
		isAchievementsLoaded = true;
		isAchievementLoading = false;

		preloader.IsActive = false;

		// A Back press during the build leaves the list cached but keeps the view closed.
		if(!isAchievementCanceled)
		{
			showAchievementPanel();
		}
	}

	private IEnumerator getAvatarFrom(string URL)
	{
		WWW www = null;

		// Download target; it is kept only when the request has no error.
		Texture2D _texture = new Texture2D(256, 256, TextureFormat.ARGB32, false);

		if(URL != null)
		{
			www = new WWW(URL);
			
			yield return www;
			
			if(string.IsNullOrEmpty(www.error))
			{
				www.LoadImageIntoTexture(_texture);
			}
			else
			{
				// On error or a null URL the fallback is used and the Mask on the avatar's parent
				// is disabled.
				_texture = no_avatar;
				mainAvatar.transform.parent.GetComponent<Mask>().enabled = false;
			}
		}
		else
		{
			_texture = no_avatar;
			mainAvatar.transform.parent.GetComponent<Mask>().enabled = false;
		}

		AvatarTexture = _texture;
	}
	#endregion

	/// <summary>
	/// Same path as Escape in Update.
	/// </summary>
	private void BackButton_RealaseEvent(object sender, EventArgs e)
	{
		BackAction();
	}

	/// <summary>
	/// Each main button goes through showPanel, so its view opens only after the hide animation.
	/// </summary>
	private void AchievementsButton_RealaseEvent(object sender, EventArgs e)
	{
		showPanel(loadAchievement);
	}

	private void RankingButton_RealaseEvent(object sender, EventArgs e)
	{
		showPanel(loadRanking);
	}

	private void MyResultsButton_RealaseEvent(object sender, EventArgs e)
	{
		showPanel(showMyResults);
	}

	private void StatisticsButton_RealaseEvent(object sender, EventArgs e)
	{
		showPanel(showStatisticsPopup);
	}	
}

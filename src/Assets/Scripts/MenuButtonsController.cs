/*
 * Wires the main menu's buttons on an arc slider list to scene loads and keeps the arc and the
 * centered mini icon in step. Awake subscribes each button's release to a
 * LoadingSceneController.LoadScene call. Start rebuilds the ArcHorizontalSliderList, attaches its
 * start and stop callbacks and, on a later frame, centers the button for the scene the player came
 * from. While the list moves, each button's MenuItemController tracks whether it is centered, and
 * when the list stops each one is checked once more. Closing the scene removes every subscription
 * made here.
 */
using UnityEngine;
using System.Collections;
using Torvotor.GUI;
using Torvotor.Utils;

public class MenuButtonsController : MonoBehaviour
{
	private const string games = "Games";
	private const string scores = "Scores";
	private const string multiplayer = "Multiplayer";
	private const string settings = "Settings";
	private const string shop = "Shop";
	private const string apps = "MoreApps";
	private const string tracks = "Tracks";

	#region - On button event -
	
	private void gameEvent(object sender, System.EventArgs e)
	{
		LoadingSceneController.LoadScene("GameScene");
	}
	
	private void scoresEvent(object sender, System.EventArgs e)
	{
		LoadingSceneController.LoadScene("ScoresScene");
	}

	private void multiplayerEvent(object sender, System.EventArgs e)
	{
		LoadingSceneController.LoadScene("MultiplayerScene");
	}
	
	private void settingsEvent(object sender, System.EventArgs e)
	{
		LoadingSceneController.LoadScene("SettingsScene");
	}

	private void shopEvent(object sender, System.EventArgs e)
	{
		LoadingSceneController.LoadScene("ShopScene");
	}
	
	private void moreAppEvent(object sender, System.EventArgs e)
	{
		LoadingSceneController.LoadScene("MoreAppsScene");
	}

	private void trackButtonEvent(object sender, System.EventArgs e)
	{
		LoadingSceneController.LoadScene("TracksScene");
	}
	#endregion

	#region - Buttons -

	/// <summary>
	/// Each button is found lazily under Rows/&lt;Name&gt;/&lt;Name&gt;. A missing path throws on
	/// first access, which happens inside Awake.
	/// </summary>
	private GUIButton _gameButton;
	private GUIButton gameButton
	{
		get
		{
			if (_gameButton == null)
			{
				_gameButton = transform.Find("Rows/Game/Game").GetComponent<GUIButton>();
			}
			return _gameButton;
		}
	}

	private GUIButton _scoresButton;
	private GUIButton scoresButton
	{
		get
		{
			if (_scoresButton == null)
			{
				_scoresButton = transform.Find("Rows/Scores/Scores").GetComponent<GUIButton>();
			}
			return _scoresButton;
		}
	}

	private GUIButton _multiplayerButton;
	private GUIButton multiplayerButton
	{
		get
		{
			if (_multiplayerButton == null)
			{
				_multiplayerButton = transform.Find("Rows/Multiplayer/Multiplayer").GetComponent<GUIButton>();
			}
			return _multiplayerButton;
		}
	}

	private GUIButton _settingsButton;
	private GUIButton settingsButton
	{
		get
		{
			if (_settingsButton == null)
			{
				_settingsButton = transform.Find("Rows/Settings/Settings").GetComponent<GUIButton>();
			}
			return _settingsButton;
		}
	}

	private GUIButton _shopButton;
	private GUIButton shopButton
	{
		get
		{
			if (_shopButton == null)
			{
				_shopButton = transform.Find("Rows/Shop/Shop").GetComponent<GUIButton>();
			}
			return _shopButton;
		}
	}

	private GUIButton _moreAppsButton;
	private GUIButton moreAppsButton
	{
		get
		{
			if (_moreAppsButton == null)
			{
				_moreAppsButton = transform.Find("Rows/MoreApps/MoreApps").GetComponent<GUIButton>();
			}
			return _moreAppsButton;
		}
	}

	private GUIButton _trackButton;
	private GUIButton trackButton
	{
		get
		{
			if (_trackButton == null)
			{
				_trackButton = transform.Find("Rows/Tracks/Tracks").GetComponent<GUIButton>();
			}
			return _trackButton;
		}
	}
	#endregion



	#region - Unity methods -

	private ArcHorizontalSliderList list;
	private ArcHorizontalSliderList List
	{
		get
		{
			if(object.ReferenceEquals(list, null))
			{
				list = GetComponent<ArcHorizontalSliderList>();
			}
			return list;
		}
	}

	/// <summary>
	/// Not cached: every access runs a FindObjectOfType search of the scene.
	/// </summary>
	private MiniIconsBehaviour miniIconController
	{
		get
		{
			return FindObjectOfType<MiniIconsBehaviour>();
		}
	}

	void Awake()
	{
		// Handlers added here are removed in LoadingSceneController_OnCloseSceneEvent. The two
		// lists must stay matched, or a handler stays attached to the static event after the scene
		// closes.
		LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
		
		gameButton.RealaseEvent   += gameEvent;
		scoresButton.RealaseEvent += scoresEvent;
		multiplayerButton.RealaseEvent += multiplayerEvent;
		settingsButton.RealaseEvent += settingsEvent;
		moreAppsButton.RealaseEvent += moreAppEvent;
		trackButton.RealaseEvent += trackButtonEvent;
		shopButton.RealaseEvent += shopEvent;
	}
	
	void LoadingSceneController_OnCloseSceneEvent ()
	{
		shopButton.RealaseEvent -= shopEvent;
		gameButton.RealaseEvent   -= gameEvent;
		scoresButton.RealaseEvent -= scoresEvent;
		multiplayerButton.RealaseEvent -= multiplayerEvent;
		settingsButton.RealaseEvent -= settingsEvent;
		moreAppsButton.RealaseEvent -= moreAppEvent;
		trackButton.RealaseEvent -= trackButtonEvent;

		// Besides the -= removals, both callbacks are then set to null, which clears any handler
		// still attached to the list.
		List.OnStartMoving -= onStartMoving;
		List.OnStopMoving -= onStopMoving;

		List.OnStartMoving = null;
		List.OnStopMoving = null;

		// Unsubscribes itself so the static close event does not call this instance again.
		LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
	}
	
	void Start()
	{
		List.RebuildList();
		// Plain assignment replaces whatever callbacks the list already held.
		List.OnStartMoving = onStartMoving;
		List.OnStopMoving = onStopMoving;

		// Centers immediately on the button for LoadingSceneController.LastScene.
		StartCoroutine(moveIcons(LoadingSceneController.LastScene, true));
	}
	#endregion

	#region - Public methods -

	
	
	/// <summary>
	/// Accepts either a bare item name or a scene name: "Shop" becomes "ShopScene", while a name
	/// already containing "Scene" is kept as it is. Null, empty or unmatched names fall to default
	/// and nothing moves. "MultiplayerScene" also changes nothing, and "SplashScreenScene" only
	/// marks the game button as centered without moving the list.
	/// </summary>
	public void setPosition(string name, bool immediately = false)
	{
		if(!string.IsNullOrEmpty(name) && !name.Contains("Scene"))
		{
			name += "Scene";
		}

		switch(name)
		{
			case "GameScene":
				setOnCenter(gameButton.transform, immediately);
				break;
			case "ScoresScene":
				setOnCenter(scoresButton.transform, immediately);
				break;
			case "MultiplayerScene":
				break;
			case "SettingsScene":
				setOnCenter(settingsButton.transform, immediately);
				break;
			case "MoreAppsScene":
				setOnCenter(moreAppsButton.transform, immediately);
				break;
			case "ShopScene":
				setOnCenter(shopButton.transform, immediately);
				break;
			case "TracksScene":
				setOnCenter(trackButton.transform, immediately);
				break;
			case "SplashScreenScene":
				miniIconController.CenteredIcon = gameButton.GetComponent<MenuItemController>();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Moves the list to the item whose name matches the button's GameObject name. Only an
	/// immediate move sets CenteredIcon here. An animated move leaves that to the
	/// MenuItemController checks run from onStartMoving and onStopMoving.
	/// </summary>
	private void setOnCenter(Transform button, bool immediately)
	{
		List.moveToItem(button.name, immediately);
		if(immediately)
		{
			miniIconController.CenteredIcon = button.GetComponent<MenuItemController>();
		}
	}
	#endregion

	#region - Methods -
	
	/// <summary>
	/// Starts the per-frame centered check on six buttons. The multiplayer button is not included
	/// here, in onStopMoving or in checkPosition.
	/// </summary>
	private void onStartMoving()
	{
		shopButton.GetComponent<MenuItemController>().Move = true;
		gameButton.GetComponent<MenuItemController>().Move = true;
		scoresButton.GetComponent<MenuItemController>().Move = true;
		settingsButton.GetComponent<MenuItemController>().Move = true;
		moreAppsButton.GetComponent<MenuItemController>().Move = true;
		trackButton.GetComponent<MenuItemController>().Move = true;
	}

	private void onStopMoving()
	{
		shopButton.GetComponent<MenuItemController>().Move = false;
		gameButton.GetComponent<MenuItemController>().Move = false;
		scoresButton.GetComponent<MenuItemController>().Move = false;
		settingsButton.GetComponent<MenuItemController>().Move = false;
		moreAppsButton.GetComponent<MenuItemController>().Move = false;
		trackButton.GetComponent<MenuItemController>().Move = false;

		// Once every loop has stopped, a last check picks the button that came to rest within 1
		// unit of x = 0.
		checkPosition();
	}

	private void checkPosition()
	{
		shopButton.GetComponent<MenuItemController>().CheckPosition();
		gameButton.GetComponent<MenuItemController>().CheckPosition();
		scoresButton.GetComponent<MenuItemController>().CheckPosition();
		settingsButton.GetComponent<MenuItemController>().CheckPosition();
		moreAppsButton.GetComponent<MenuItemController>().CheckPosition();
		trackButton.GetComponent<MenuItemController>().CheckPosition();
	}
	
	private IEnumerator rebuildList()
	{
		yield return 0;
		
		List.RebuildList();
	}

	private IEnumerator moveIcons(string lastScene, bool immediately)
	{
		// Resumes on a later frame rather than inside Start.
		yield return new WaitForSeconds(0);

		setPosition(lastScene, immediately: true);
	}
	#endregion
}

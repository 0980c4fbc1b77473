/*
 * Lets a row of mini icons drive the main menu's arc list. Releasing any of the seven icons asks
 * the sibling ArcList's MenuButtonsController to animate to the matching button. Awake subscribes
 * the same handler to every icon, and the scene-close event removes those subscriptions along with
 * itself.
 */
using UnityEngine;
using Torvotor.GUI;
using TouchScript.Gestures;

public class MiniIconsController : MonoBehaviour
{
	private MenuButtonsController buttonsController;
	private MenuButtonsController ButtonsController
	{
		get
		{
			if(object.ReferenceEquals(buttonsController, null))
			{
				// Expects a sibling object named ArcList under the same parent. FindChild is
				// Unity's older name for Transform.Find.
				buttonsController = transform.parent.FindChild("ArcList").GetComponent<MenuButtonsController>();
			}
			return buttonsController;
		}
	}


	private GUIButton _gameMiniIcon;
	private GUIButton gameMiniIcon
	{
		get
		{
			if (_gameMiniIcon == null)
			{
				// Child names must match both these lookups and, through OnMiniIconClick, the item
				// names that setPosition accepts.
				_gameMiniIcon = transform.Find("Game").GetComponent<GUIButton>();
			}
			return _gameMiniIcon;
		}
	}

	private GUIButton _scoresMiniIcon;
	private GUIButton scoresMiniIcon
	{
		get
		{
			if (_scoresMiniIcon == null)
			{
				_scoresMiniIcon = transform.Find("Scores").GetComponent<GUIButton>();
			}
			return _scoresMiniIcon;
		}
	}

	private GUIButton _multiplayerMiniIcon;
	private GUIButton multiplayerMiniIcon
	{
		get
		{
			if (_multiplayerMiniIcon == null)
			{
				_multiplayerMiniIcon = transform.Find("Multiplayer").GetComponent<GUIButton>();
			}
			return _multiplayerMiniIcon;
		}
	}

	private GUIButton _settingsMiniIcon;
	private GUIButton settingsMiniIcon
	{
		get
		{
			if (_settingsMiniIcon == null)
			{
				_settingsMiniIcon = transform.Find("Settings").GetComponent<GUIButton>();
			}
			return _settingsMiniIcon;
		}
	}

	private GUIButton _shopMiniIcon;
	private GUIButton shopMiniIcon
	{
		get
		{
			if (_shopMiniIcon == null)
			{
				_shopMiniIcon = transform.Find("Shop").GetComponent<GUIButton>();
			}
			return _shopMiniIcon;
		}
	}

	private GUIButton _moreAppsMiniIcon;
	private GUIButton moreAppsMiniIcon
	{
		get
		{
			if (_moreAppsMiniIcon == null)
			{
				_moreAppsMiniIcon = transform.Find("MoreApps").GetComponent<GUIButton>();
			}
			return _moreAppsMiniIcon;
		}
	}

	private GUIButton _trackMiniIcon;
	private GUIButton tracksMiniIcon
	{
		get
		{
			if (_trackMiniIcon == null)
			{
				_trackMiniIcon = transform.Find("Tracks").GetComponent<GUIButton>();
			}
			return _trackMiniIcon;
		}
	}

	private void Awake()
	{
		shopMiniIcon.RealaseEvent += OnMiniIconClick;
		LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
		gameMiniIcon.RealaseEvent += OnMiniIconClick;
		scoresMiniIcon.RealaseEvent += OnMiniIconClick;
		settingsMiniIcon.RealaseEvent += OnMiniIconClick;
		moreAppsMiniIcon.RealaseEvent += OnMiniIconClick;
		tracksMiniIcon.RealaseEvent += OnMiniIconClick;
	}

	void LoadingSceneController_OnCloseSceneEvent ()
	{
		shopMiniIcon.RealaseEvent -= OnMiniIconClick;
		gameMiniIcon.RealaseEvent -= OnMiniIconClick;
		scoresMiniIcon.RealaseEvent -= OnMiniIconClick;
		settingsMiniIcon.RealaseEvent -= OnMiniIconClick;
		moreAppsMiniIcon.RealaseEvent -= OnMiniIconClick;
		tracksMiniIcon.RealaseEvent -= OnMiniIconClick;

		LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
	}

	/// <summary>
	/// sender must be a ReleaseGesture; otherwise the cast yields null and reading name throws. Its
	/// GameObject name, for example "Shop", becomes "ShopScene" in setPosition, which centers the
	/// shop button with animation.
	/// </summary>
	private void OnMiniIconClick(object sender, System.EventArgs e)
	{
		ReleaseGesture gestureSender = sender as ReleaseGesture;
		ButtonsController.setPosition(gestureSender.name, immediately: false);
	}
}

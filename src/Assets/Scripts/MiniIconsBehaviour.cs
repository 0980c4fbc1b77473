/*
 * Keeps one mini icon scaled up: the one whose name matches the menu item now centred. Child
 * MiniIconControllers are found by name and cached in a dictionary, keyed by that name, the first
 * time CenteredIcon is set. Each later set looks up the item's name, turns the previous icon off
 * and turns the new one on.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniIconsBehaviour : MonoBehaviour
{
	private MiniIconController scaledUpIcon;

	/// <summary>
	/// Each of these getters searches the children again on every call, and nothing is cached at
	/// this level.
	/// </summary>
	private MiniIconController gameMiniIcon
	{
		get
		{
			return transform.Find("Game").GetComponent<MiniIconController>();
		}
	}
	private MiniIconController scoresMiniIcon
	{
		get
		{
			return transform.Find("Scores").GetComponent<MiniIconController>();
		}
	}
	private MiniIconController multiplayerMiniIcon
	{
		get
		{
			return transform.Find("Multiplayer").GetComponent<MiniIconController>();
		}
	}
	private MiniIconController settingsMiniIcon
	{
		get
		{
			return transform.Find("Settings").GetComponent<MiniIconController>();
		}
	}
	private MiniIconController shopMiniIcon
	{
		get
		{
			return transform.Find("Shop").GetComponent<MiniIconController>();
		}
	}
	private MiniIconController moreAppsMiniIcon
	{
		get
		{
			return transform.Find("MoreApps").GetComponent<MiniIconController>();
		}
	}

	private MiniIconController tracksMiniIcon
	{
		get
		{
			return transform.Find("Tracks").GetComponent<MiniIconController>();
		}
	}

	public MenuItemController CenteredIcon
	{	
		set
		{
			MiniIconController newCenteredIcon;
			// Names with no matching icon are ignored, and so is the icon that is already scaled
			// up, so repeated sets cause no toggling. The value must not be null.
			if(MiniIcons.TryGetValue(value.name, out newCenteredIcon) && !object.ReferenceEquals(scaledUpIcon, newCenteredIcon))
			{
				if(!object.ReferenceEquals(scaledUpIcon, null))
				{
					scaledUpIcon.IsActive = false;
				}
				scaledUpIcon = newCenteredIcon;
				scaledUpIcon.IsActive = true;
			}
		}
	}

	private void Start()
	{
	}
	
	private void Update()
	{
	}
	#region - Methods -
	
	private Dictionary<string, MiniIconController> miniIcons;
	private Dictionary<string, MiniIconController> MiniIcons
	{
		get
		{
			if(object.ReferenceEquals(miniIcons, null))
			{
				initDictionary();
			}
			return miniIcons;
		}
	}

	private void initDictionary()
	{
		miniIcons = new Dictionary<string, MiniIconController>();

		addGameObjectToDictionary(shopMiniIcon);
		addGameObjectToDictionary(gameMiniIcon);
		addGameObjectToDictionary(scoresMiniIcon);
		addGameObjectToDictionary(settingsMiniIcon);
		addGameObjectToDictionary(moreAppsMiniIcon);
		addGameObjectToDictionary(tracksMiniIcon);

	}

	private void addGameObjectToDictionary(MiniIconController icon)
	{
		// Dictionary.Add throws if two icons share a name.
		miniIcons.Add(icon.name, icon);
	}
	#endregion
}

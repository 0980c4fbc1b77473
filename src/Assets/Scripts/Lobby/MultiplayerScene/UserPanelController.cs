/*
 * Shows one player's avatar and name; setting User loads the icon through GamePlatform from the
 * user's icon path and fills the name text.
 */
using UnityEngine;
using UnityEngine.UI;
using Torvotor.Games;

public class UserPanelController : MonoBehaviour {

	private GPUser user;
	private RawImage avatar;
	private Text name;


	public GPUser User
	{
		get 
		{
			return user;
		}
		// A null user throws when IconPath is read, after the field has already been set.
		set
		{
			user = value;
			Avatar.texture = GamePlatform.Instance.getTextureFromUrl(user.IconPath);
			Name.text = user.Name;
		}
	}

	private RawImage Avatar
	{
		get
		{
			if(ReferenceEquals(avatar, null))
			{
				avatar = transform.FindChild("AvatarCanvas/RawImage").GetComponent<RawImage>();
			}
			return avatar;
		}
	}

	private Text Name
	{
		get
		{
			if(ReferenceEquals(name, null))
			{
				name = transform.FindChild("NameCanvas/UserName").GetComponent<Text>();;
			}
			return name;
		}
	}
}

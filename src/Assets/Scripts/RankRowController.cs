/*
 * Fills one leaderboard row from a GPUser: a rank-and-name text such as "3. Name", the score, and
 * an avatar fetched through GamePlatform.
 */
using UnityEngine;
using Torvotor.Games;
using UnityEngine.UI;

public class RankRowController : MonoBehaviour {

	#region Private fields
	public Texture NoAvatar;
	private GPUser user;
	#endregion
	#region Properties
	private string RankAndName{
		set{
			transform.Find("RankAndName").GetComponent<Text>().text = value;
		}
	}

	private float Score{
		set{
			transform.Find("Points").GetComponent<Text>().text = value.ToString ();
		}
	}

	/// <summary>
	/// A null path shows the NoAvatar texture; any other path goes to getTextureFromUrl, and the
	/// texture it returns is assigned straight away.
	/// </summary>
	private string AvatarPath{
		set{
			if(ReferenceEquals(value,null)){
				transform.Find("Avatar").GetComponent<RawImage>().texture = NoAvatar;
			}else{
				transform.Find("Avatar").GetComponent<RawImage>().texture = GamePlatform.Instance.getTextureFromUrl(value, null);
			}
		}
	}
	
	public GPUser User {
		get {
			return user;
		}

		set {
			user = value;
			assingUser();
		}
	}
	#endregion

	#region Private methods
	private void assingUser(){
		RankAndName = User.Score.Rank +". " + User.Name;
		Score = User.Score.Points;
		AvatarPath = User.IconPath;
	}
	#endregion

}

/*
 * Shows the player's rank sprite and the multiplayer won and lost counts from GameManager's
 * GameState, once, at Start. Child components are looked up by path on first use and then cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankController : MonoBehaviour {

	#region Private fields
	
	/// <summary>
	/// Indexed by rank minus one, so rank 1 uses element 0; CurrentRank must lie between 1 and the
	/// array length.
	/// </summary>
	public Sprite[] rankTable;
	private SpriteRenderer avatar;
	private Text numberOfWon;
	private Text numberOfLost;
	#endregion
	
	#region Properties
	private SpriteRenderer Avatar{
		get{
			if(ReferenceEquals(avatar,null)){
				Transform canv = transform.Find("Rank/Canvas");
				avatar = canv.Find ("RankSprite").GetComponent<SpriteRenderer> ();
			}
			return avatar;
		}
	}
	
	private Text NumberOfWon {
		get {
			if (ReferenceEquals (numberOfWon, null)) {
				numberOfWon = transform.Find ("MPWon/Number").GetComponent<Text> ();
			}
			return numberOfWon;
		}
	}
	
	private Text NumberOfLost {
		get {
			if (ReferenceEquals (numberOfLost, null)) {
				numberOfLost = transform.Find ("MPDefeat/Number").GetComponent<Text> ();
			}
			return numberOfLost;
		}
	}
	#endregion

	// Use this for initialization
	void Start () {
		setupRank ();
		setupWonLost ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	#region Private methods

	/// <summary>
	/// Written once at Start; later changes in GameState do not update these texts.
	/// </summary>
	private void setupWonLost(){
		NumberOfWon.text = GameManager.Instance.GameState.WonGames.ToString ();
		NumberOfLost.text = GameManager.Instance.GameState.LostGames.ToString ();
	}
	private void setupRank(){
		Avatar.sprite = rankTable [(int)GameManager.Instance.GameState.CurrentRank - 1];
	}
	#endregion


}

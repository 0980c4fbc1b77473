using UnityEngine.Advertisements;
using UnityEngine;

/// <summary>
/// The end of a Career song: shows the score popup, with the extra bonus when a rewarded video is ready,
/// and plays the video that multiplies the score.
/// </summary>
public class GameAds : MonoBehaviour
{
	private EndSongPopup endSongPopup;

	private EndSongPopup EndPopup
	{
		get
		{
			// ReferenceEquals bypasses Unity's overloaded null check, so the lookup runs only
			// while the field was never set.
			if (object.ReferenceEquals(endSongPopup, null))
			{
				// The popup starts inactive, which GameObject.Find cannot find, so it is reached
				// through its active "UI" parent.
				endSongPopup = GameObject.Find("UI").transform.FindChild("EndSongPopup").GetComponent<EndSongPopup>();
			}
			return endSongPopup;
		}
	}

	public void SetScore(int score)
	{
		EndPopup.ShowPopup(score);
		if (Advertisement.IsReady(Constants.Ads.REWARDED_ADS_ID))
		{
			EndPopup.showExtraButton();
		}
		else
		{
			EndPopup.hideExtraButton();
		}
	}

	public void Show(string placement, bool rewarded)
	{
		Advertisement.Show(placement, new ShowOptions { resultCallback = result =>
		{
			// Only a rewarded video watched to the end multiplies the score; a skipped or failed
			// one changes nothing.
			if (rewarded && result == ShowResult.Finished)
			{
				int multiplier = FindObjectOfType<ExtraBonus>().Multiplier;
				EndPopup.hideExtraButton();
				EndPopup.multiplyScore(multiplier);
			}
		} });
	}
}

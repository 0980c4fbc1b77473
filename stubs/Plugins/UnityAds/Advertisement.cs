// Stand-in for Unity Ads (UnityEngine.Advertisements) behind GameAds/RewardAds: a video is always ready, and shown it plays to its end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		/// <summary>
		/// Always true here; Unity Ads reports readiness per placement.
		/// </summary>
		public static bool IsReady(string placementId) { return true; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Engine.Output("[ads] rewarded video " + placementId + " watched to the end");
			if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Finished);
		}
	}
}

// Stand-in for the rewarded-video ads SDK behind GameAds/RewardAds: a video is always ready, and shown it plays to its end.
using System;
using UnityEngine;

namespace RewardedVideo
{
	public enum ShowResult { Failed, Skipped, Finished }

	public static class Advertisement
	{
		public static bool IsReady(string placement) { return true; }

		public static void Show(string placement, Action<ShowResult> resultCallback)
		{
			Engine.Output("[ads] rewarded video " + placement + " watched to the end");
			if (resultCallback != null) resultCallback(ShowResult.Finished);
		}
	}
}

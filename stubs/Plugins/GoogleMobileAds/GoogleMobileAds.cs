// Stand-in for the Google Mobile Ads SDK (AdMob): a banner and an interstitial that load at once; showing and hiding print a line.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
		readonly string name;
		AdSize(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public class AdRequest
	{
		AdRequest() { }

		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView
	{
		readonly AdSize size;
		readonly AdPosition position;

		public event EventHandler<EventArgs> OnAdLoaded;

		public BannerView(string adUnitId, AdSize size, AdPosition position)
		{
			this.size = size;
			this.position = position;
		}

		/// <summary>
		/// Raises OnAdLoaded at once and fetches nothing; the SDK raises it only after an ad has
		/// loaded.
		/// </summary>
		public void LoadAd(AdRequest request)
		{
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public void Show() { Engine.Output("[ads] banner " + size + " shown at " + position); }

		public void Hide() { Engine.Output("[ads] banner hidden"); }

		public void Destroy() { }
	}

	public class InterstitialAd
	{
		bool loaded;

		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) { loaded = true; }

		public bool IsLoaded() { return loaded; }

		/// <summary>
		/// Closes at once; the SDK waits for the user.
		/// </summary>
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Engine.Output("[ads] full screen ad shown and closed");
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}
	}
}

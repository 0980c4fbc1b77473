/*
 * Wraps AdMob for one banner and one interstitial in a lazily created singleton that is kept
 * across scenes. Creating the instance runs Awake, which starts loading the first interstitial. A
 * banner loads only through RequestBanner; it shows itself once loaded and raises OnBannerLoaded.
 * After an interstitial closes, a new one is requested if AUTO_RELOAD_FULL_SCREEN is set.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace Torvotor.Utils {
	/// <summary>
	/// AdMob banner and full screen ads. Kept across scenes; the full screen ad loads at start, the banner on request.
	/// </summary>
	public class AdMobManager : AdsBase {

		private const string BANNER_UNIT_ID = "pianobach-banner";

		private const string FULL_SCREEN_UNIT_ID = "pianobach-fullscreen";

		public static event Action OnBannerLoaded;

		#region Private variables

		private static AdMobManager instance;

		private BannerView bannerView;

		private InterstitialAd interstitial;

		#endregion

		#region Public Properties

		public static AdMobManager Instance {
			get {
				// Unity's bool test is also false for a destroyed instance, so a fresh one is
				// built on a new GameObject that survives scene loads.
				if (!instance) {
					GameObject go = new GameObject("AdMobManager");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<AdMobManager>();
				}
				return instance;
			}
		}

		public bool IsBannerLoaded {
			get { return bannerAdLoaded; }
		}

		public override bool BannerAdLoaded {
			get { return bannerAdLoaded; }
		}

		public override bool IsFullScreenLoaded {
			get { return !object.ReferenceEquals(interstitial, null) && interstitial.IsLoaded(); }
		}

		public override bool WaitingForFullScreen {
			get { return isFullScreenLoading; }
		}

		#endregion

		#region Unity methods

		//Banners are requested by the scenes that show them (a banner shows itself once loaded)
		void Awake() {
			RequestFullScreen();
		}

		#endregion

		#region Banner

		public void RequestBanner(AdPosition position, AdSize size) {
			// Each request replaces the previous banner: the old view is destroyed, and the loaded
			// flag stays false until the new view reports it has loaded.
			if (!object.ReferenceEquals(bannerView, null)) {
				bannerView.Destroy();
			}
			bannerAdLoaded = false;
			bannerView = new BannerView(BANNER_UNIT_ID, size, position);
			bannerView.OnAdLoaded += bannerView_OnAdLoaded;
			bannerView.LoadAd(new AdRequest.Builder().Build());
		}

		/// <summary>
		/// Until a banner has loaded, ShowBanner and HideBanner do nothing.
		/// </summary>
		public void ShowBanner() {
			if (bannerAdLoaded) {
				bannerView.Show();
			}
		}

		public void HideBanner() {
			if (bannerAdLoaded) {
				bannerView.Hide();
			}
		}

		private void bannerView_OnAdLoaded(object sender, EventArgs e) {
			bannerAdLoaded = true;
			bannerView.Show();
			if (OnBannerLoaded != null) {
				OnBannerLoaded();
			}
		}

		#endregion

		#region Full screen

		public override void RequestFullScreen() {
			isFullScreenLoading = true;
			interstitial = new InterstitialAd(FULL_SCREEN_UNIT_ID);
			interstitial.OnAdClosed += interstitial_OnAdClosed;
			interstitial.LoadAd(new AdRequest.Builder().Build());
			isFullScreenLoading = false;
		}

		public override bool TryShowFullScreenAd() {
			// Returns false when there is no interstitial or it has not finished loading, so
			// callers can go on without an ad.
			if (!IsFullScreenLoaded) {
				return false;
			}
			interstitial.Show();
			return true;
		}

		public void ShowFullScreen() {
			TryShowFullScreenAd();
		}

		private void interstitial_OnAdClosed(object sender, EventArgs e) {
			if (AUTO_RELOAD_FULL_SCREEN) {
				RequestFullScreen();
			}
		}

		#endregion
	}
}

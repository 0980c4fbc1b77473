using UnityEngine;
using Torvotor.Utils;

 
namespace Torvotor.Utils {
	public abstract class AdsBase : MonoBehaviour {
 
		public enum InitActions {
			None,
			LoadFullScreens,
			LoadBanners,
			LoadAllAds,
		}
 
		public enum FullAdActions {
			None,
			Reload
		}
 
		//Wait for full screen ad load failure event after APP start
		public const float MAX_WAIT_FOR_FULL_ADD = 60;
 
		//Time between full screen ads
		public const float TIME_BETWEEN_FULL_ADS = 60;
 
		//Initial actions after the AdService inits
		public const InitActions DEFAULT_INIT_ACTIONS = InitActions.LoadBanners;
 
		//Auto load next full screen after one was clicked
		public const bool AUTO_RELOAD_FULL_SCREEN = true;
 
		//display ad distribution  //-1-> no changes x; 0-1 % of displaying admob
		public const float ADMOB_DISTRIBUTION = -1f;
 
		#region Protected variables
 
		protected InitActions initActions = InitActions.LoadBanners;
 
		protected bool bannerAdLoaded = false;
 
		protected bool isFullScreenLoading = false;
 
		protected bool waitingActive = false;
 
		protected bool fullScreenViewed = false;
 
		#endregion
 
		#region Public Properties
 
		public abstract bool BannerAdLoaded {
			get;
		}
 
		public abstract bool IsFullScreenLoaded {
			get;
		}
 
		public abstract bool WaitingForFullScreen {
			get;
		}
 
		public abstract void RequestFullScreen ();
 
		public abstract bool TryShowFullScreenAd ();
 
		#endregion
	}
}

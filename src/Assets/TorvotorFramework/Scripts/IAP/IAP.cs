/*
 * Wraps Unibill's biller in a persistent object. Awake hooks its ready, purchase and failure
 * callbacks and starts initialisation, and each callback is passed to the matching static Action
 * when one is set. IsIAPReady is true only after initialisation reports SUCCESS. Buy hands a
 * product id to Unibill.
 */
using System;
using UnityEngine;

namespace Torvotor.IAP
{
	/// <summary>
	/// In-app purchases over Unibill. Kept across scenes; the shop sets the static callbacks.
	/// </summary>
	public class IAP : MonoBehaviour
	{
		#region Fields
		private static IAP instance;

		public static Action<UnibillState> OnBillerReady;
		public static Action<Unibill.PurchaseEvent> OnPurchased;
		public static Action<Unibill.PurchaseFailedEvent> OnFailed;
		#endregion

		#region Properties
		public static IAP Instance
		{
			get
			{
				if (!instance)
				{
					GameObject go = new GameObject("IAP");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<IAP>();
				}
				return instance;
			}
		}

		public static bool IsIAPReady { get; private set; }

		public PurchasableItem[] AllPurchasableItems
		{
			get { return Unibiller.AllPurchasableItems; }
		}
		#endregion

		#region Methods
		private void Awake()
		{
			// Set here as well, so that an IAP placed in the scene becomes the instance. Through
			// Instance, AddComponent runs Awake before the getter assigns the same component.
			instance = this;
			Unibiller.onBillerReady += billerReady;
			Unibiller.onPurchaseCompleteEvent += purchased;
			Unibiller.onPurchaseFailed += failed;
			Unibiller.Initialise();
		}

		public void Buy(string id)
		{
			Unibiller.initiatePurchase(id);
		}

		private void billerReady(UnibillState state)
		{
			// A failed initialisation leaves IsIAPReady false and is still reported to
			// OnBillerReady.
			IsIAPReady = state == UnibillState.SUCCESS;
			if (OnBillerReady != null) OnBillerReady(state);
		}

		private void purchased(Unibill.PurchaseEvent e)
		{
			if (OnPurchased != null) OnPurchased(e);
		}

		private void failed(Unibill.PurchaseFailedEvent e)
		{
			if (OnFailed != null) OnFailed(e);
		}
		#endregion
	}
}

// Stand-in for the Tapjoy Unity SDK (ad and offer-wall network), written from how TapjoyIntegration
// calls it. No network: a placement's content request succeeds at once, ShowContent plays the
// stand-in video to its end, the currency balance is the stand-in's own (nothing awards any).
// The SDK connects by itself at app start; that is not modelled and no connect event is raised.
// Everything it does is logged with Debug.Log.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action OnVideoStart;
		public static event Action<string> OnVideoError;
		public static event Action OnVideoComplete;
		public static event Action<int> OnViewWillOpen;
		public static event Action<int> OnViewWillClose;
		public static event Action<int> OnViewDidOpen;
		public static event Action<int> OnViewDidClose;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string, int> OnEarnedCurrency;
		public static event Action OnOffersResponse;
		public static event Action<string> OnOffersResponseFailure;

		static int balance;

		public static void SetAppDataVersion(string version) { Debug.Log("Tapjoy: app data version " + version); }
		public static void SetUserID(string userId) { Debug.Log("Tapjoy: user id " + userId); }
		public static void SetUserLevel(int level) { Debug.Log("Tapjoy: user level " + level); }
		public static void SetUserFriendCount(int count) { Debug.Log("Tapjoy: user friend count " + count); }
		public static void SetUserCohortVariable(int index, string value) { Debug.Log("Tapjoy: cohort " + index + " = " + value); }

		public static void GetCurrencyBalance()
		{
			Debug.Log("Tapjoy: currency balance " + balance);
			OnGetCurrencyBalanceResponse?.Invoke("currency", balance);
		}

		internal static void PlayVideo()
		{
			Debug.Log("Tapjoy: video played to its end");
			OnVideoStart?.Invoke();
			OnVideoComplete?.Invoke();
		}
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

		readonly string name;
		bool ready;

		TJPlacement(string name) { this.name = name; }

		public static TJPlacement CreatePlacement(string name)
		{
			Debug.Log("Tapjoy: placement " + name + " created");
			return new TJPlacement(name);
		}

		public string GetName() { return name; }
		public bool IsContentAvailable() { return ready; }
		public bool IsContentReady() { return ready; }

		public void RequestContent()
		{
			Debug.Log("Tapjoy: placement " + name + " content ready");
			ready = true;
			OnRequestSuccess?.Invoke(this);
			OnContentReady?.Invoke(this);
		}

		/// <summary>Shows the content once; a new RequestContent readies it again.</summary>
		public void ShowContent()
		{
			if (!ready) return;
			ready = false;
			Debug.Log("Tapjoy: placement " + name + " shown");
			OnContentShow?.Invoke(this);
			Tapjoy.PlayVideo();
			Debug.Log("Tapjoy: placement " + name + " dismissed");
			OnContentDismiss?.Invoke(this);
		}
	}

	public class TJActionRequest
	{
		public string requestID;

		public void Completed() { Debug.Log("Tapjoy: action request " + requestID + " completed"); }
	}
}

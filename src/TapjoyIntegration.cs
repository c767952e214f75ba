/*
 * Static wrapper around the Tapjoy SDK. Init registers handlers and user properties; a successful
 * connect then preloads an app-close placement and asks for the currency balance. LoadContent and
 * showContent request and display a launch placement, whose readiness is reported through
 * contentReady. While placement content shows, the registered BGM AudioSource is paused, and
 * dismissal resumes it and reports a finished video to AdsController. Quit either shows the close
 * content, whose dismissal ends the app, or quits directly; on iPhone this class never quits the
 * app.
 */
using UnityEngine;
using TapjoyUnity;

public class TapjoyIntegration
{
	/// <summary>
	/// Created lazily by LoadContent and kept; only this placement's readiness sets contentReady.
	/// </summary>
	public static TJPlacement placementAppLaunch;
	/// <summary>
	/// Created after the first successful connect; dismissing its content quits the app outside
	/// iPhone.
	/// </summary>
	public static TJPlacement placementAppClose;
    /// <summary>
    /// Must carry an AudioSource, which is paused while content shows and played again on
    /// dismissal.
    /// </summary>
    public static GameObject bgmObject;

	/// <summary>
	/// Each call subscribes every handler again, as C# events keep duplicates, so a second call
	/// makes each handler run twice per event; Destroy removes only the placement subscriptions.
	/// </summary>
	public static void Init ()
	{
		 // Subscribing to all available events
        Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
        Tapjoy.OnConnectFailure += HandleOnConnectFailure;
        Tapjoy.OnVideoStart += HandleOnVideoStart;
        Tapjoy.OnVideoError += HandleOnVideoError;
        Tapjoy.OnVideoComplete += HandleOnVideoComplete;
        Tapjoy.OnViewWillOpen += HandleOnViewWillOpen;
        Tapjoy.OnViewWillClose += HandleOnViewWillClose;
        Tapjoy.OnViewDidOpen += HandleOnViewDidOpen;
        Tapjoy.OnViewDidClose += HandleOnViewDidClose;
        Tapjoy.OnGetCurrencyBalanceResponse += HandleOnGetCurrencyBalanceResponse;
        Tapjoy.OnSpendCurrencyResponse += HandleOnSpendCurrencyResponse;
        Tapjoy.OnEarnedCurrency += HandleOnEarnedCurrency;
        Tapjoy.OnOffersResponse += HandleOnOffersResponse;
        Tapjoy.OnOffersResponseFailure += HandleOnOffersResponseFailure;

        // Placement events are static and fire for both placements, so the handlers compare the
        // argument with the two fields to tell them apart.
        TJPlacement.OnRequestSuccess += HandleOnPlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandleOnPlacementRequestFailure;
        TJPlacement.OnContentReady += HandleOnPlacementContentReady;
        TJPlacement.OnContentShow += HandleOnPlacementContentShow;
        TJPlacement.OnContentDismiss += HandleOnPlacementContentDismiss;
        TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest += HandleOnRewardRequest;
		
		
	
		
		//アプリのデータバージョンを指定します　ダッシュボードの設定に応じて調整してください
		Tapjoy.SetAppDataVersion("99999999");

		
		//ユーザー識別子はできれば永続的なものが望ましいです
        Tapjoy.SetUserID(SystemInfo.deviceUniqueIdentifier);
		
		//ユーザーレベルは可能であれば常に適した値で上書きしていただくことが望ましいです
        Tapjoy.SetUserLevel(1);

		//ユーザーフレンドカウントは可能であれば常に適した値で上書きしていただくことが望ましいです
        Tapjoy.SetUserFriendCount(0);
		
		//ユーザーコホートセットのセグメント化に使用すべき数値データを算出し、
		//可能な限りデータを常に更新していただくことが望ましいです　この設定の使い方は任意です
        Tapjoy.SetUserCohortVariable(1, "User");

        // Clears a completion left from earlier so the next dismissal does not call
        // AdsController.videoAdsComplete for it.
        videoCompleteFlg = false;
	}
	
	 /// <summary>
	 /// Detaches the seven TJPlacement handlers that Init added; it runs right before
	 /// Application.Quit on both quit paths.
	 /// </summary>
	 public static void Destroy()
    {
		TJPlacement.OnContentDismiss -= HandleOnPlacementContentDismiss;
        TJPlacement.OnContentReady -= HandleOnPlacementContentReady;
        TJPlacement.OnContentShow -= HandleOnPlacementContentShow;
        TJPlacement.OnRequestFailure -= HandleOnPlacementRequestFailure;
        TJPlacement.OnRequestSuccess -= HandleOnPlacementRequestSuccess;
        TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
    }
	
	/// <summary>
	/// The placement is created once, but every call sends a new content request; readiness arrives
	/// later through HandleOnPlacementContentReady.
	/// </summary>
	public static void LoadContent()
	{
		if (placementAppLaunch == null){
			ShowMessage("************** Tapjoy CreatePlacement************");
			placementAppLaunch = TJPlacement.CreatePlacement("placement_android");
		}
		if (placementAppLaunch != null){
			ShowMessage("************** Tapjoy Request Content************");
			placementAppLaunch.RequestContent();
		}
	}
	
	/// <summary>
	/// Requires LoadContent to have run first, as placementAppLaunch is used directly; if content
	/// is not ready yet the call does nothing, so callers can check contentReady before it.
	/// </summary>
	public static void showContent()
	{	
		if (placementAppLaunch.IsContentReady())
		{
            InterstitialCompatibilityPlugin.InterstitialCompat();
			placementAppLaunch.ShowContent();	
		}
	}
	
	
	public static void Quit(){
		ShowMessage("placementAppClose == null ?" + (placementAppClose == null) + " isReady:" + (placementAppClose != null && placementAppClose.IsContentReady()) );
		// Showing close content defers quitting to HandleOnPlacementContentDismiss; on iPhone
		// without ready content nothing happens.
		if (placementAppClose != null && placementAppClose.IsContentReady()){
			placementAppClose.ShowContent();
			
		}else if (Application.platform == RuntimePlatform.IPhonePlayer){
		}else{
			// No close content is ready: detach the handlers and quit at once.
			Debug.Log ("************************** Tapjoy Application Quit");
			Destroy();
			Application.Quit();
		}
	}
     private static void HandleOnOffersResponseFailure(string error)
    {
        ShowMessage("HandleOnOffersResponseFailure:{0}", error);
    }

    private static void HandleOnOffersResponse()
    {
    }

    private static void HandleOnGetCurrencyBalanceResponse(string currencyName, int amount)
    {
        ShowMessage("HandleOnGetCurrencyBalanceResponse  Currency Balance: " + currencyName + " " + amount);
    }

    private static void HandleOnSpendCurrencyResponse(string currencyName, int amount)
    {
		ShowMessage ("Spend LoveCrystal :" +amount);
	
    }

    /// <summary>
    /// Earned currency is only logged; nothing in this class credits it to the player.
    /// </summary>
    private static void HandleOnEarnedCurrency(string currencyName, int amount)
    {
        ShowMessage("HandleOnEarnedCurrency Currency Balance: " + currencyName + " " + amount);
        ShowMessage("Earned: " + currencyName + " " + amount);
    }

    private static void HandleOnViewDidClose(int type)
    {
        ShowMessage("HandleOnViewDidClose: " + type);
    }

    private static void HandleOnViewWillClose(int type)
    {
        ShowMessage("HandleOnViewWillClose: " + type);
    }

    private static void HandleOnViewDidOpen(int type)
    {
        ShowMessage("HandleOnViewDidOpen: " + type);
    }

    private static void HandleOnViewWillOpen(int type)
    {
        ShowMessage("HandleOnViewWillOpen: " + type);
    }

     /// <summary>
     /// Set when a video finishes and consumed by the next dismissal of a placement other than the
     /// close one.
     /// </summary>
     public static bool  videoCompleteFlg;
    private static void HandleOnVideoComplete()
    {
        ShowMessage("***************HandleOnVideoComplete");
        videoCompleteFlg = true;
    }

    /// <summary>
    /// A video error leaves videoCompleteFlg unchanged, so no completion is reported for it.
    /// </summary>
    private static void HandleOnVideoError(string error)
    {
        ShowMessage("HandleOnVideoError");
    }

    private static void HandleOnVideoStart()
    {
        ShowMessage("HandleOnVideoStart");
    }

    /// <summary>
    /// The close placement is created and requested at most once, even if connect succeeds again;
    /// the balance answer arrives in HandleOnGetCurrencyBalanceResponse, which only logs it.
    /// </summary>
    private static void HandleOnConnectSuccess()
    {
        ShowMessage("TapjoyIntegration.HandleOnConnectSuccess");
		if (placementAppClose == null){
			placementAppClose = TJPlacement.CreatePlacement("APP_CLOSE");
			// If CreatePlacement returned null the field stays null, so a later connect success
			// tries again.
			if (placementAppClose != null){
				placementAppClose.RequestContent();
			}
		}
		Tapjoy.GetCurrencyBalance();
       
    }

    private static void HandleOnConnectFailure()
    {
        ShowMessage("HandleOnConnectFailure");
    }
	

	 /// <summary>
	 /// Written here only by HandleOnPlacementContentReady, for the launch placement: contentReady
	 /// becomes true and loadError false. The close placement's readiness is checked directly in
	 /// Quit instead.
	 /// </summary>
	 public static bool contentReady = false;
     public static bool loadError = false;
    private static void HandleOnPlacementRequestSuccess(TJPlacement placement)
    {
        ShowMessage("HandleOnPlacementRequestSuccess({0}), isAvailable={1}, isReady={2}",
                    placement.GetName(), placement.IsContentAvailable(), placement.IsContentReady());
    }

    private static void HandleOnPlacementRequestFailure(TJPlacement placement, string error)
    {
        ShowMessage("HandleOnPlacementRequestFailure({0}, {1})", placement.GetName(), error);
    }

    private static void HandleOnPlacementContentReady(TJPlacement placement)
    {
        ShowMessage("HandleOnPlacementContentReady({0})", placement.GetName());
		
		if (placementAppLaunch == placement){
			ShowMessage ("loadedLevelName == "+Application.loadedLevelName);
		
            loadError = false;
            contentReady = true;
		}
		
		
    }

    private static void HandleOnPlacementContentShow(TJPlacement placement)
    {
        ShowMessage("HandleOnPlacementContentShow({0})", placement.GetName());
        // Unity's bool test on a GameObject is false when it is unset or destroyed.
        if (bgmObject && bgmObject.GetComponent<AudioSource>().isPlaying)
        {
            bgmObject.GetComponent<AudioSource>().Pause();
        }
    }
	
	
    private static void HandleOnPlacementContentDismiss(TJPlacement placement)
    {
        ShowMessage("************ HandleOnPlacementContentDismiss({0})", placement.GetName());
        // The close placement ends the app except on iPhone; any other placement resumes audio and
        // handles a finished video.
        if (placement == placementAppClose)
        {
			if (Application.platform == RuntimePlatform.IPhonePlayer){
			}else{
				Debug.Log ("************************** Tapjoy Application Quit");
				Destroy();
				
				Application.Quit();
			}
        }
        else{
            Tapjoy.GetCurrencyBalance();

            if (bgmObject && !bgmObject.GetComponent<AudioSource>().isPlaying)
            {
                bgmObject.GetComponent<AudioSource>().Play();
            }
		
            // Clearing the flag before notifying AdsController gives one report per completed
            // video, even if more content is dismissed later.
            if (videoCompleteFlg) {
                BGMManager.instance.gameObject.GetComponent<AudioSource>().Play();
                videoCompleteFlg = false;
                AdsController.instance.videoAdsComplete();
            }
        }
			
    }

    private static void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest actionRequest, string productId)
    {
        ShowMessage("OnPurchaseRequest {0} {1} {2}", placement.GetName(), actionRequest.requestID, productId);

        // Acknowledges the request to the SDK right after logging; no purchase is started here.
        actionRequest.Completed();
    }

    private static void HandleOnRewardRequest(TJPlacement placement, TJActionRequest actionRequest, string itemId, int quantity)
    {

        ShowMessage("OnRewardRequest {0} {1} {2} {3}", placement.GetName(), actionRequest.requestID, itemId, quantity);
		
        actionRequest.Completed();
    }

    /// <summary>
    /// args fill {0}-style placeholders; an unescaped literal brace in the format throws
    /// FormatException, so concatenated messages must avoid braces.
    /// </summary>
    public static void ShowMessage(string format, params System.Object[] args)
    {
        var msg = string.Format(format, args);
        Debug.Log(msg);
    }


    public static void SetBGMObject(GameObject _bgmObject)
    {
        bgmObject = _bgmObject;
    }

}

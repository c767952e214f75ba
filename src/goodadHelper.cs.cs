/*
 * Shows an interstitial ad on Android: it gets the current Unity activity through JNI and passes
 * it to a static method of the goodADSDK Java class.
 */
using UnityEngine;

public class GoodAdHelper {
	private static AndroidJavaClass plugin;
	private static AndroidJavaClass unityPlayer;
	private static AndroidJavaObject activity;
	
   public static void LoadShowGoodAd() {
		unityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
		activity    = unityPlayer.GetStatic<AndroidJavaObject>( "currentActivity" );
		plugin = new AndroidJavaClass("com.revolabinc.goodad.goodADSDK");
		plugin.CallStatic ("showInterstitialV2",activity);//インタースティシャル広告
	}
}

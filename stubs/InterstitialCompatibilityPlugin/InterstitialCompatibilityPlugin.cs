// Stand-in for InterstitialCompatibilityPlugin, the native plug-in that readies the device for a
// full-screen ad before TapjoyIntegration shows one: there is no device here, so it logs the call.
using UnityEngine;

public static class InterstitialCompatibilityPlugin
{
	public static void InterstitialCompat() { Debug.Log("InterstitialCompatibilityPlugin.InterstitialCompat"); }
}

// Stand-in for the device's share sheet (native social sharing plugin): logs what is shared.
using UnityEngine;

public static class ShareSheet {
	public static void Share(string text, string imagePath) {
		Debug.Log("Share: " + text + " [" + imagePath + "]");
	}
}

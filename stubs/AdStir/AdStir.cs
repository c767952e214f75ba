// Stand-in for the AdStir video ad SDK: "plays" a video (logs it) and reports its end.
using System;
using UnityEngine;

public static class AdStir {
	/// <summary>Plays the video to its end, then calls onFinished.</summary>
	public static void PlayVideo(Action onFinished) {
		Debug.Log("AdStir video played to its end");
		onFinished();
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// scrMode values: 1 from the story's share button, 2 from the stage-start question.
/// </summary>
public enum ScreenShotMode {
	Story = 1,
	StageStart = 2,
	LineShare = 3,
}

public class Screenshot : MonoBehaviour {
	public static Screenshot instance;
	public int scrMode;
	public string shareText;
	private const string FILE_NAME = "screenshot.png";

	void Awake(){
		instance = this;
	}

	/// <summary>
	/// Captures the screen and shares it with shareText (LINE takes the text); review true then
	/// offers the review dialog.
	/// </summary>
	public void SSStart(bool review){
		StartCoroutine(SSCo(review));
	}

	private IEnumerator SSCo(bool review){
		// Written relative to persistentDataPath, as on the device.
		Application.CaptureScreenshot(FILE_NAME);
		string path = System.IO.Path.Combine(Application.persistentDataPath, FILE_NAME);
		// The capture is written at the end of the frame.
		yield return null;
		Debug.Log("Screenshot mode:" + scrMode + " " + path);
		if(scrMode == (int)ScreenShotMode.LineShare){
			Application.OpenURL("line://msg/text/" + System.Uri.EscapeDataString(shareText));
		}else{
			ShareSheet.Share(shareText, path);
		}
		if(review){
			Main.instance.ShowReviewDialog();
		}
	}
}

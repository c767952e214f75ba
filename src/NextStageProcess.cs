using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Next-stage download window: a progress bar, then the next button (its LoadScene loads Main).
/// </summary>
public class NextStageProcess : MonoBehaviour {
	public Image progressBar;
	public GameObject waitText;
	public GameObject nextButton;

	public void SetProgress(float progress){
		progressBar.fillAmount = progress;
		Debug.Log("NextStage progress:" + progress);
	}
}

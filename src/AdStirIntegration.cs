using UnityEngine;

/// <summary>
/// AdStir video ads. Ends like the Tapjoy path: the BGM resumes and the reward is granted.
/// </summary>
public class AdStirIntegration : MonoBehaviour {
	public static AdStirIntegration instance;

	void Awake(){
		// Splash can load again; the first one is kept.
		if(instance != null){
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Show(){
		Debug.Log("AdStirIntegration.Show");
		AdStir.PlayVideo(OnVideoFinished);
	}

	private void OnVideoFinished(){
		BGMManager.instance.gameObject.GetComponent<AudioSource>().Play();
		AdsController.instance.videoAdsComplete();
	}
}

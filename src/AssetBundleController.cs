/*
 * Fetches the Android sound asset bundle into Main.instance.assetBundleSound. StartLoad clears
 * failedCount and loaded, then runs Load, which skips the download while a bundle is held and
 * otherwise waits up to 10 seconds for it. On failure, ConnectionFailedProcess retries Load and
 * then shows a dialog that resets everything and returns to the Splash scene.
 */
using UnityEngine;
using System.Collections;

public class AssetBundleController : MonoBehaviour {

	private string OSName = string.Empty;

	public static AssetBundleController instance;
	public AssetBundle LastLoadFullchar;

	public bool downloading;
	public bool isError;
	public bool errorMsgFlg;
	public int failedCount;
	public bool loaded;

	void Awake(){
		instance = this;
		OSName = "android";
	}

	public void UnloadAll(){
		if (Main.instance.assetBundleSound != null) {
						Main.instance.assetBundleSound.Unload (true);
				}
	}


	public IEnumerator StartLoad(){
		Debug.Log ("*********AssetBundle StartLoad");
		failedCount = 0;
		loaded = false;
		yield return StartCoroutine (Load ());
		yield return null;
	}

	IEnumerator Load(){
		Debug.Log ("-------- AssetBundle Download Start --------");
		downloading = true;
		
		float startTime = Time.time;
		Debug.Log ("-------- AssetBundle Download End 1 --------");
		if (Main.instance.assetBundleSound == null) {
			Debug.Log ("OS:"+OSName);
			using (WWW www = WWW.LoadFromCacheOrDownload ("https://res.gamecdn.example/mother/assets/" + OSName + "/sound?" + TimeHelper.TickSec (), 1)) {
				// Gives up waiting after 10 seconds, leaving www not done; an error or a time-out
				// takes the retry path.
				yield return StartCoroutine (ResponceCheckForTimeOutWWW(www, 10f));

				if (www.error != null || !www.isDone){
					Debug.Log ("error 5");
					downloading = false;
					isError = true;
					// Started rather than yielded, so StartLoad returns right after a failure
					// while the retries go on separately.
					StartCoroutine(ConnectionFailedProcess());
					yield break;
				}
				if (www.isDone) {
					Main.instance.assetBundleSound = www.assetBundle;
					loaded = true;
				}
			}
		}

		Debug.Log ("-------- AssetBundle Download End 5 --------");
		downloading = false;
		yield return null;
	}
	
	private IEnumerator ResponceCheckForTimeOutWWW (WWW www, float timeout) {
		float requestTime = Time.time;
		while (!www.isDone) {
			// Time.time is scaled time, so a lower Time.timeScale stretches the 10-second limit in
			// real seconds.
			if (Time.time - requestTime < timeout)
				yield return null;
			else {
				Debug.LogWarning("TimeOut");
				isError = true;
				break;
			}
		}
		yield return null;
	}
	
	private IEnumerator ConnectionFailedProcess(){
		// Once the dialog is up, further failures add no second dialog until its callback clears
		// the flag.
		if (errorMsgFlg) {
						yield break;
				}
		Debug.Log ("Assetbundle Load Failed count:" + failedCount);
		// failedCount values 0, 1 and 2 each retry, so Load runs four times in all before the
		// dialog; Load, not StartLoad, is rerun, so the count is kept.
		if (failedCount < 3) {
			yield return new WaitForSeconds(1f);
			failedCount ++;
			yield return StartCoroutine(Load());
			yield break;
		}
		
		errorMsgFlg = true;
		
		DialogManager.Instance.SetLabel("Ok", "Cancel", "Close");
		// The callback ignores result, so every button takes the same reset path back to Splash.
		DialogManager.Instance.ShowSubmitDialog(TextData.MasterByID (2400).text, (bool result) => {
			Debug.Log("Connection Failed Msg");
			UnloadAll();
			isError = false;
			downloading = false;
			errorMsgFlg = false;
			Main.instance.SuspendProcess();
			Destroy (GameObject.Find ("PurchaseController"));
			Destroy (GameObject.Find ("StoreEvents"));
			Destroy (GameObject.Find ("CoreEvents"));
			Destroy (GameObject.Find ("AdsController"));
			Destroy (GameObject.Find ("Parse"));
			Destroy (GameObject.Find ("SplashCanvas"));
			Destroy (GameObject.Find ("SocialSend"));
			Application.LoadLevel("Splash");
		});
		yield return null;
	}
}

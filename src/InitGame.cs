/*
 * Starts the game. initGame sets a 60 fps target and loads saved UserData. When no data exists or
 * tutoProgress is 0, it has ParseController restore data and polls each frame until restoreMode
 * clears. It then saves, waits a fixed 4 seconds and loads Main, and splashImage survives that
 * load through DontDestroyOnLoad.
 */
using UnityEngine;
using System.Collections;

public class InitGame : MonoBehaviour {
	private UserData userData;
	public GameObject splashImage;

	// Use this for initialization
	void Start () {
		Object.DontDestroyOnLoad(splashImage);
		StartCoroutine (initGame ());
	}

	IEnumerator initGame(){
		Application.targetFrameRate = 60;

		Screen.fullScreen = false;
		
		UserData.Load ();
		userData = UserData.instance;
		Debug.Log ("InitGame 111111");
		if (userData == null || userData.data.tutoProgress == 0) {
			ParseController.instance.LoadUserData ();
			while (ParseController.instance.restoreMode) {
				yield return null;
			}
			Debug.Log ("InitGame 222222222222");
		}
		Debug.Log ("3 -- tutoProgerss:"+userData.data.tutoProgress);
		UserData.Save ();
	
		yield return new WaitForSeconds(4f);
		Application.LoadLevel("Main");
		yield return null;
	}

	// Update is called once per frame
	void Update () {
	
	}

}

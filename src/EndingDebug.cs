using UnityEngine;

/// <summary>
/// Debug slider that speeds up the game and the audio together, from 1x to 10x.
/// </summary>
public class EndingDebug : MonoBehaviour {
	private float timescale = 1f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI(){
		GUILayout.BeginArea (new Rect (0, Screen.height*0.9f, Screen.width, Screen.height*0.1f));
		timescale = GUILayout.HorizontalSlider (timescale, 1f, 10f);
		GUILayout.EndArea ();
		// Applied on every OnGUI call, so this slider overrides any timeScale set elsewhere.
		Time.timeScale = timescale;
		GetComponent<AudioSource> ().pitch = timescale;
	}
}

using UnityEngine;

public class ApplicationInitiater : MonoBehaviour {

	public int scale;

	// Use this for initialization
	void Start () {
		ScaleScreen ();
	}

	private void ScaleScreen (){
		// Keeps the screen aspect while fixing the height to scale, e.g. 1080x1920 with scale 960
		// gives 540x960.
		float aspect = (float)scale / (float)Screen.height;
		int	width = Mathf.RoundToInt (Screen.width * aspect);
		Screen.SetResolution (width, scale, true);
	}
	

	// Update is called once per frame
	void Update () {
	
	}

}

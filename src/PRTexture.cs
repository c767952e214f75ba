using UnityEngine;

/// <summary>
/// The PR banner: shows the texture, and a tap on it opens the link.
/// </summary>
public class PRTexture : MonoBehaviour {
	private string url;

	public void SetTexture(Texture2D tex){
		GetComponent<GUITexture>().texture = tex;
	}

	public void SetURL(string link){
		url = link;
	}

	void Update(){
		GUITexture banner = GetComponent<GUITexture>();
		if(banner.enabled && Input.GetMouseButtonDown(0) && banner.HitTest(Input.mousePosition)){
			Application.OpenURL(url);
		}
	}
}

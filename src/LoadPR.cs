using UnityEngine;
using System.Collections;

/// <summary>
/// Runs in edit mode too, so Awake starts both downloads in the editor as well.
/// </summary>
[ExecuteInEditMode]
public class LoadPR : MonoBehaviour {
	public GUITexture target;
	public GUITexture blackback;
	public string DataURL;
	public string ImageURL;
	
	string linkURL;
	Texture2D tex;

	bool DataLoaded;
	bool ImageLoaded;
	
	void Awake() {
		StartCoroutine(LoadData());
		StartCoroutine(LoadImage());  
	}
	
	IEnumerator LoadData() {
		WWW w = new WWW(DataURL);
		yield return w;
		
		// ロードされたワークシートのデータを取得
		Hashtable LoadedData = HashtableHelper.ParseStrToTable (w.text, '}', '{');
		// Picks the link for the current platform; with no entry, linkURL stays empty and the banner
		// is never shown.
		linkURL = LoadedData.Contains (Application.platform.ToString()) ? (string)LoadedData [Application.platform.ToString()] : string.Empty;

		if (linkURL != string.Empty) {
			DataLoaded = true;
		}
		
		OpenLink ();
	}
	
	IEnumerator LoadImage() {
		WWW w = new WWW(ImageURL);
		yield return w;

		tex = w.texture;		
		ImageLoaded = true;
		
		OpenLink ();
	}
	
	/// <summary>
	/// Both downloads call this; the banner appears only after the second one finishes.
	/// </summary>
	void OpenLink() {
		if (DataLoaded && ImageLoaded) {
			PRTexture pr = target.GetComponent<PRTexture>();
			pr.SetTexture(tex);
			pr.SetURL(linkURL);


			target.enabled = blackback.enabled = true;
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

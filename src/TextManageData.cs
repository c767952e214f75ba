/*
 * Holds the story text table as a static array, loaded from a bundled JSON resource or replaced by
 * a downloaded copy, and looks entries up by stage, scene or id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Linq;

public class TextManageData {
	public static TextManageData[] Masters;
	public int id;
	public int stage;
	public int scene;
	public int point;
	public string text;
	public int start;
	public int end;
	public string bgimage;
	public string bgm;
	public string gameBg;
	public string topImage;
	public double fgAlpha;
	public string charImg;

	public static void LoadMasters()
	{
		// Loads only once, so a download finished before this call is kept.
		if(Masters != null)return;

		TextAsset jsonString = Resources.Load("textManage",typeof(TextAsset)) as TextAsset;
		Masters = JsonMapper.ToObject<TextManageData[]>(jsonString.text);
	}

	public static IEnumerator loadFromWWW()
	{
		Debug.Log(" ------------- dwstart ------------");
		// The tick value appended as a query string makes each request URL different.
		string dataUrl = "http://app.example/res/mother/data/textManage.txt?" + TimeHelper.TickSec();
		WWW www = new WWW (dataUrl);
		yield return www;
		// On a download error, Masters keeps its current contents.
		if (www.error == null) {
			Masters = JsonMapper.ToObject<TextManageData[]>(www.text);
		}
	}
	public static TextManageData[] GetByStage(int stage)
	{
		return Masters.Where (m => m.stage == stage).ToArray();
	}
	public static TextManageData[] GetByStageAndScene(int stage,int scene)
	{
		return Masters.Where (m => m.stage == stage && m.scene == scene).ToArray();
	}
	public static TextManageData MasterByID(int id)
	{
		return Masters.Where (m => m.id == id).FirstOrDefault();
	}

	/**
	 * get next textdata.
	 */
	public TextManageData GetNext()
	{
		// Returns the entry with the next higher id, or null at the end: with ids 3, 5 and 9,
		// GetNext on 5 gives 9.
		return Masters.Where (m => m.id > id).OrderBy(m=>m.id).FirstOrDefault();
	}
}

/*
 * Loads the storyScript table once into Masters, finds a row by id, and walks rows in id order
 * with GetNext.
 */
using UnityEngine;
using LitJson;
using System.Linq;

public class StoryScriptData {
	public static StoryScriptData[] Masters;
	public int id;
	public int target;
	public string command;
	public string pos;
	public float offset;
	public float time;
	public string param1;
	public string param2;
	public string param3;
	public string comebackSkip;

	public static void LoadMasters()
	{
		if(Masters != null)return;

		TextAsset jsonString = Resources.Load("storyScript",typeof(TextAsset)) as TextAsset;
		Masters = JsonMapper.ToObject<StoryScriptData[]>(jsonString.text);
	}
	public static StoryScriptData MasterByID(int id)
	{
		return Masters.Where (m => m.id == id).FirstOrDefault();
	}
	public StoryScriptData GetNext()
	{
		// Each call filters and sorts the whole table; the row with the highest id gives null.
		return Masters.Where (m => m.id > id).OrderBy(m=>m.id).FirstOrDefault();
	}
}

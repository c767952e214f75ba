/*
 * Loads the sideStory table once into Masters and selects the side stories tied to a stage and a
 * loop count.
 */
using UnityEngine;
using LitJson;
using System.Linq;

public class SideStoryData {
	public static SideStoryData[] Masters;
	public int id;
	public int stage;
	public int loopCount;
	public string text;
	public string bgm;

	public static void LoadMasters()
	{
		if(Masters != null)return;

		TextAsset jsonString = Resources.Load("sideStory",typeof(TextAsset)) as TextAsset;
		Masters = JsonMapper.ToObject<SideStoryData[]>(jsonString.text);
	}
	// The side stories that clearing this stage opens on this loop (clearCount).
	public static SideStoryData[] MasterByStageAndLoopCount(int stage,int loopCount)
	{
		// Gives every match, so an empty array rather than null when nothing matches.
		return Masters.Where (m => m.stage == stage && m.loopCount == loopCount).ToArray();
	}
}

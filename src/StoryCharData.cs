using UnityEngine;
using LitJson;

public class StoryCharData {
	public static StoryCharData[] Masters;
	public int id;
	public int stage;

	public static void LoadMasters()
	{
		// Loads once; later calls return at once and keep the first table.
		if(Masters != null)return;

		TextAsset jsonString = Resources.Load("storyChar",typeof(TextAsset)) as TextAsset;
		Masters = JsonMapper.ToObject<StoryCharData[]>(jsonString.text);
	}
}

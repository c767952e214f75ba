/*
 * Loads the rareChar table of id and charId rows from Resources once into the static Masters.
 */
using UnityEngine;
using LitJson;

public class RareCharData {
	public static RareCharData[] Masters;
	public int id;
	public int charId;

	public static void LoadMasters()
	{
		if(Masters != null)return;

		TextAsset jsonString = Resources.Load("rareChar",typeof(TextAsset)) as TextAsset;
		Masters = JsonMapper.ToObject<RareCharData[]>(jsonString.text);
	}
}

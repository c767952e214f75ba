/*
 * Loads the friendChar table from Resources once into the static Masters; later calls keep the
 * first load.
 */
using UnityEngine;
using LitJson;

public class FriendCharData {
	public static FriendCharData[] Masters;
	public int id;
	public int stage;

	public static void LoadMasters()
	{
		if(Masters != null)return;

		TextAsset jsonString = Resources.Load("friendChar",typeof(TextAsset)) as TextAsset;
		Masters = JsonMapper.ToObject<FriendCharData[]>(jsonString.text);
	}
}

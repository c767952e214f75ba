/*
 * Loads the initPosition table of id and x, y rows from Resources once into the static Masters;
 * later calls keep it.
 */
using UnityEngine;
using LitJson;

public class InitPositionData {
	public static InitPositionData[] Masters;
	public int id;
	public float x;
	public float y;

	public static void LoadMasters()
	{
		if(Masters != null)return;

		TextAsset jsonString = Resources.Load("initPosition",typeof(TextAsset)) as TextAsset;
		Masters = JsonMapper.ToObject<InitPositionData[]>(jsonString.text);
	}
}

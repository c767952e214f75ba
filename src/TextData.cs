/*
 * Loads the text table once into Masters and finds a text row by id, or null when no row has that
 * id.
 */
using UnityEngine;
using LitJson;
using System.Linq;

public class TextData {
	public static TextData[] Masters;
	public int id;
	public string text;

	public static void LoadMasters()
	{
		if(Masters != null)return;

		TextAsset jsonString = Resources.Load("text",typeof(TextAsset)) as TextAsset;
		Masters = JsonMapper.ToObject<TextData[]>(jsonString.text);
	}
	public static TextData MasterByID(int id)
	{
		return Masters.Where (m => m.id == id).FirstOrDefault();
	}
}

/*
 * Loads the stage table once into Masters and finds a stage's row by id.
 */
using UnityEngine;
using LitJson;
using System.Linq;

public class StageData {
	public static StageData[] Masters;
	public int id;
	public string name;
	public int clearpoint;
	public string bgimage;
	public string shareText;
	public string attackSE1;
	public string attackSE2;

	public static void LoadMasters()
	{
		if(Masters != null)return;

		TextAsset jsonString = Resources.Load("stage",typeof(TextAsset)) as TextAsset;
		Masters = JsonMapper.ToObject<StageData[]>(jsonString.text);
	}
	public static StageData MasterByID(int id)
	{
		// An id with no row gives null, so reading a field of the result needs that stage to
		// exist.
		return Masters.Where (m => m.id == id).FirstOrDefault();
	}
}

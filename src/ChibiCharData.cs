/*
 * Loads the chibiChar table from Resources once into the static Masters and finds rows by stage,
 * target and charId.
 */
using UnityEngine;
using LitJson;
using System.Linq;

public class ChibiCharData {
	public static ChibiCharData[] Masters;
	public int id;
	public int stage;
	public int target;
	public int charId;
	public int voice;

	public static void LoadMasters()
	{
		if(Masters != null)return;

		TextAsset jsonString = Resources.Load("chibiChar",typeof(TextAsset)) as TextAsset;
		Masters = JsonMapper.ToObject<ChibiCharData[]>(jsonString.text);
	}
	public static ChibiCharData GetByStageAndTarget(int stage,int target)
	{
		// FirstOrDefault gives the first match in file order, or null when no row matches.
		return Masters.Where (m => m.stage == stage && m.target == target).FirstOrDefault();
	}
	public static ChibiCharData GetByStageAndCharIdAndTarget(int stage,int charId,int target)
	{
		return Masters.Where (m => m.stage == stage && m.charId == charId && m.target == target).FirstOrDefault();
	}
	public static int GetCharIDByStageAndTarget(int stage,int target)
	{
		// A stage and target with no row give null above, so reading charId throws here.
		return GetByStageAndTarget(stage,target).charId;
	}
}

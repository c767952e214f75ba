/*
 * Loads the stageChar table once into Masters, each row placing a charId at a target of a stage
 * with a y, width and height.
 */
using UnityEngine;
using LitJson;
using System.Linq;

public class StageCharData {
	public static StageCharData[] Masters;
	public int id;
	public int stage;
	public int target;
	public int charId;
	public float y;
	public float width;
	public float height;

	public static void LoadMasters()
	{
		if(Masters != null)return;

		TextAsset jsonString = Resources.Load("stageChar",typeof(TextAsset)) as TextAsset;
		Masters = JsonMapper.ToObject<StageCharData[]>(jsonString.text);
	}
	public static StageCharData[] GetByStage(int stage)
	{
		return Masters.Where (m => m.stage == stage).ToArray();
	}
	/// <summary>
	/// Gives the whole row for the stage and target, not only its charId, or null when none
	/// matches.
	/// </summary>
	public static StageCharData GetCharId(int stage,int target)
	{
		return Masters.Where (m => m.stage == stage && m.target == target).FirstOrDefault();
	}
}

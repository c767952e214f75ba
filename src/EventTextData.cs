/*
 * Loads the eventText table once into Masters, reading each row field by field, and finds rows by
 * id or the row with the next higher id.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Linq;

public class EventTextData {
	public static EventTextData[] Masters;
	public int id;
	public int scriptId;
	public string eventText;
	public int speechBalloon;
	public int balloonColor;
	public Dictionary<int,int> faceList;

	public static void LoadMasters()
	{
		if(Masters != null)return;

		TextAsset jsonString = Resources.Load("eventText",typeof(TextAsset)) as TextAsset;
		// LitJson cannot put JSON's string keys into an int-keyed dictionary, so rows are read one
		// field at a time.
		JsonData rows = JsonMapper.ToObject(jsonString.text);
		Masters = new EventTextData[rows.Count];
		for(int i = 0; i < rows.Count; i++)
		{
			JsonData row = rows[i];
			EventTextData m = new EventTextData();
			// Unlike faceList, these fields are read without a ContainsKey check, so every row
			// must carry them.
			m.id = (int)row["id"];
			m.scriptId = (int)row["scriptId"];
			m.eventText = (string)row["eventText"];
			m.speechBalloon = (int)row["speechBalloon"];
			m.balloonColor = (int)row["balloonColor"];
			if(row.ContainsKey("faceList"))
			{
				// Each key is an int written as JSON text, e.g. {"2": 5} gives faceList[2] = 5; a
				// row without faceList leaves it null.
				m.faceList = row["faceList"].Keys.ToDictionary(k => int.Parse(k), k => (int)row["faceList"][k]);
			}
			Masters[i] = m;
		}
	}
	public static EventTextData MasterByID(int id)
	{
		return Masters.Where (m => m.id == id).FirstOrDefault();
	}
	public EventTextData GetNext()
	{
		// Next by id, not by array position: with ids 3, 7 and 5, the row after 3 is 5; the
		// highest id gives null.
		return Masters.Where (m => m.id > id).OrderBy(m=>m.id).FirstOrDefault();
	}
}

/*
 * Downloads ad settings as a JSON array into the static Masters table, which every lookup here
 * reads. loadFromWWW has to finish first; after a download error Masters keeps its previous value.
 * RefreshMovieKind picks a random type 0 row, weighted by ratio.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class AdsSettingData
{
	public static	AdsSettingData[]	Masters;
	
	public int id;
	public string adsName;
	public int ratio;
	public int type;
	
	
	public static IEnumerator loadFromWWW()
	{
		Debug.Log(" ------------- AdsSetting download ------------" );
		string dataUrl = string.Concat("http://app.zenrotro.example/res/mother/AdsSetting.txt?",TimeHelper.TickSec());
		WWW www = new WWW(dataUrl);
		yield return www;
		if (www.error == null)
		{
			Debug.Log(www.text); 
			Masters = LitJson.JsonMapper.ToObject<AdsSettingData[]>(www.text); 
		}
	}
	
	public AdsSettingData GetNext()
	{ 
		// Returns the row with the next larger id, or null after the last one.
		return Masters.Where(m=>m.id > id).OrderBy(m=>m.id).FirstOrDefault();
	}
	 
	public static AdsSettingData MasterByID(int id)
	{
		return Masters.Where(m=>m.id == id).FirstOrDefault();
	} 
	
	public static AdsSettingData[] loadByType(int type)
	{
		return Masters.Where(m=>m.type == type).ToArray();	
	}
	
	//広告抽選
	public static int RefreshMovieKind()
	{
		//動画広告の総計を取る
		var total = 0;
		foreach(var d in AdsSettingData.loadByType(0))
		{
			total += d.ratio;	
		}
		
		// The int Range excludes total. With ratios 2 and 3, total is 5: rand 0–1 returns the
		// first id and 2–4 the second. A total of 0 gives rand 0, nothing matches, and 0 is
		// returned.
		var rand = UnityEngine.Random.Range(0,total);

		var add = 0;
		
		foreach(var d in AdsSettingData.loadByType(0))
		{
			add += d.ratio;
			if(rand < add)
			{ 
				return d.id;
			}	
		}
		
		return 0;
	}
}

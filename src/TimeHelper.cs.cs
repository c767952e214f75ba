/*
 * Converts DateTime values to whole seconds and formats durations as short strings.
 */
using UnityEngine;
using System;

public class TimeHelper : ScriptableObject {

	/// <summary>
	/// 時刻(秒単位)
	/// </summary>
	public static long TickSec() {
		// DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole seconds since year 1.
		return DateTime.Now.Ticks/10000000L;
	}
	public static long TickSec(DateTime time) {
		return time.Ticks/10000000L;
	}

	/// <summary>
	/// 短縮時刻文字列
	/// (秒、分、時間)
	/// 5m 2h
	/// </summary>
	public static string ShortTime(long time) {
		// The value is truncated to the largest unit that fits: 5399 gives "89m", 7200 gives "2h"
		// and 90000 gives "1d".
		if (time < 60) {
			return "<1m";
		}
		int val;
		if (time < 60*60) {
			val = Mathf.FloorToInt(time/60);
			return val + "m";
		}
		if (time < 60*60*24) {
			val = Mathf.FloorToInt(time/60/60);
			return val + "h";
		}
		val = Mathf.FloorToInt(time/60/60/24);
		return val + "d";
	}
}

/*
 * Parses text of the form key{value}key{value} into a Hashtable after removing CR, LF and tab
 * characters.
 */
using UnityEngine;
using System;
using System.Collections;

public class HashtableHelper : ScriptableObject {
	
	/// <summary>
	/// テキストからハッシュテーブルを作成
	/// ("キー=値","キー=値","キー=値"...)
	/// </summary>
	/// <param name="text">作成元テキスト</param>
	/// <param name="delimline">行区切り文字</param>
	/// <returns>作成されたハッシュテーブル</returns>
	public static Hashtable ParseStrToTable(string text, char delimline = '}', char delimval = '{') {
		Hashtable table = new Hashtable();
		text = text.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty);
		string[] lines = text.Split(delimline);
		if (lines.Length == 0) {
			return table;
		}
		
		foreach (string line in lines) {
			String[] keyValue = line.Split(delimval);
			// Segments without exactly one value separator are skipped, and a repeated key keeps
			// its last value. Example: "a{1}b{2}a{3}" gives a=3 and b=2.
			if (keyValue.Length == 2) {
				//キーに値セットを追加
				table[keyValue[0]] = keyValue[1];
			}
		}

		return table;
	}
}

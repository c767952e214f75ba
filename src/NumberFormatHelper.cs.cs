/*
 * Writes a number with Japanese units by splitting it into base-10000 groups, lowest first, and
 * skipping zero groups; 100000005 becomes "1億5" and 0 gives "0".
 */
using UnityEngine;
using System.Collections.Generic;

public class NumberFormatHelper {
	
	/// <summary>
	/// 日本数量単位文字列
	/// </summary>
	public static string toJPNumber(ulong num){
		string[] units={
			"","万","億","兆","京",
			"垓","𥝱","穣","溝","澗",
			"正","載","極","恒河沙","阿僧祇",
			"那由他","不可思議","無量大数"
		};
		string val="";
		List<int> digits=new List<int>();
		while(num>0){
			digits.Add((int)(num%10000
			));
			num/=10000;
		}
		for(int i=0;i<digits.Count;i++){
			if(digits[i]==0)continue;
			val = digits[i]+units[i] + val;
		}
		if(val=="")val="0";
		
		return val;
	}
}

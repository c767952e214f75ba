/*
 * String utilities: an MD5 digest as hex, Base64 conversion over UTF-8, and replacing colons with
 * CRLF line breaks.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public class StringHelper : ScriptableObject {

	public static string MD5 (string strToEncrypt) {
		var encoding=new UTF8Encoding();
		var bytes = encoding.GetBytes(strToEncrypt);
		var md5 = new MD5CryptoServiceProvider();
		var md5Bytes = md5.ComputeHash(bytes);
		string md5Data = string.Empty;
		for (int i=0 ; i< md5Bytes.Length ; i++){
		    // Each byte becomes two lowercase hex digits (10 gives "0a"), so the 16 digest bytes
		    // form 32 characters.
		    md5Data += System.Convert.ToString(md5Bytes[i], 16).PadLeft(2, '0');
		};
		return md5Data.PadLeft(32, '0');
	}

	public static string ToBase64(string str){
		byte[] bts = System.Text.Encoding.UTF8.GetBytes(str);
		return System.Convert.ToBase64String(bts);
	}

	public static string FromBase64(string str){
		byte[] bts = System.Convert.FromBase64String(str);
		return System.Text.Encoding.UTF8.GetString(bts);
	}

	public static string RepString(string str){
		return str.Replace(":","\r\n");
	}
}

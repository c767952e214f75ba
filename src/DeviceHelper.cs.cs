/*
 * Works out once whether the app runs on an Android device whose manufacturer string matches a
 * fixed value, and caches the result for IsKindle and PlatformString.
 */
using UnityEngine;

public class DeviceHelper : ScriptableObject {

	public static RuntimePlatform _platform;
	public static bool _isKindle;

	//共有
	public static bool _init=false;
	public static void init() {
		if(_init)return;
		_init=true;
		_platform = Application.platform;
		//Androidの場合
		if (_platform == RuntimePlatform.Android) {
			// Android端末がAmazon端末か調べる。
			var build = new AndroidJavaClass ("android.os.Build");
			// Reads the static MANUFACTURER field of android.os.Build through JNI; on other
			// platforms _isKindle keeps its default of false.
			var manufacturer = build.GetStatic<string>("MANUFACTURER");
			_isKindle = manufacturer == "Amazon";
		} 
	}
	
	/// <summary>
	///  Amazon端末か判定する
	/// </summary>
	public static bool IsKindle {
		get{
			init();
			return _isKindle;
		}
	}
	
	/// <summary>
	/// プラットフォーム文字列
	/// </summary>
	public static string PlatformString {
		get{
			if (IsKindle) {
				return "Kindle";
			} else {
				return Application.platform.ToString();
			}
		}
	}
}

/*
 * Reads the running app's versionName on Android through Unity's Java bridge. GetPackageInfo goes
 * from the current activity to the application context and its PackageManager, then asks for the
 * PackageInfo of the app's own package. GetAppVersionName_Android reads the versionName field of
 * that PackageInfo.
 */
using UnityEngine;

public class AndroidVersionCheck{
	/// <summary>
	/// バージョンナンバーを文字列で受け取る
	/// </summary>
	public string GetAppVersionName_Android(){
		AndroidJavaObject packageInfo = GetPackageInfo();
		string versionName = packageInfo.Get<string>("versionName");
		return versionName;
	}

	/// <summary>
	/// PackageInfoを取得
	/// </summary>
	private AndroidJavaObject GetPackageInfo(){
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getApplicationContext");
		AndroidJavaObject packageManager = context.Call<AndroidJavaObject>("getPackageManager");   
		AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", context.Call<string>("getPackageName"),  packageManager.GetStatic<int>("GET_ACTIVITIES"));  
		return packageInfo;
	}
}

/*
 * Supplies the app name and link strings, reading them once from a key/value text resource and
 * choosing review, promotion and company links by runtime platform. The first getter access calls
 * init, which drains the load enumerator in place. After that, every getter reads the cached
 * LoadedData table. The platform properties delegate to per-platform properties, which look up
 * fixed keys and return an empty string when a key is absent.
 */
using UnityEngine;
using System.Collections;


public class AppStringHelper : ScriptableObject {

	/// <summary>
	/// This flag is set before loading, so init runs load at most once per process, even when the
	/// load leaves LoadedData unset.
	/// </summary>
	public static bool _init=false;
	
	/// <summary>
	/// Appリソースのシートをロード(一回のみ)
	/// </summary>
	public static void init () {
		if(_init) return;
		_init = true;
		// The coroutine is stepped with MoveNext on the calling thread rather than with
		// StartCoroutine, so no MonoBehaviour is needed and the yield does not pause across
		// frames.
		var e = load(); while (e.MoveNext()) {}
	}
	/// <summary>
	/// load fills this with the parsed table; it stays null if the resource is not found.
	/// </summary>
	public static Hashtable LoadedData=null;
	public static IEnumerator load()
	{
		// Resources.Load returns null when no text asset exists at this path, and the whole block
		// is then skipped.
		var textAsset = Resources.Load<TextAsset>("Data/ReviewHelper");
		if (textAsset != null) 
		{
			var w = new WWW(textAsset.text);
			yield return w;
			// Parsed with the '}' record and '{' key/value separators that ParseStrToTable uses by
			// default.
			LoadedData=HashtableHelper.ParseStrToTable(w.text);
		}
	}
	/// <summary>
	/// アプリ名
	/// </summary>
	public static string AppName {
		get {
			init();
			return LoadedData.ContainsKey("AppName") ? (string)LoadedData["AppName"] : string.Empty;
		}
	}

	/// <summary>
	/// アプリサイトURL
	/// </summary>
	public static string AppSiteURL {
		get {
			init();
			return LoadedData.ContainsKey("AppSite") ? (string)LoadedData["AppSite"] : string.Empty;
		}
	}

	/// <summary>
	/// アプリ制作サイト(Twitter)URL
	/// </summary>
	public static string TwitterURL {
		get {
			init();
			return LoadedData.ContainsKey("TwitterURL") ? (string)LoadedData["TwitterURL"] : string.Empty;
		}
	}

	/// <summary>
	/// アプリ制作サイト(Facebook)URL
	/// </summary>
	public static string FacebookURL {
		get {
			init();
			return LoadedData.ContainsKey("FacebookURL") ? (string)LoadedData["FacebookURL"] : string.Empty;
		}
	}

#region URLs [レビュー、宣伝、企業ロゴ]
	/// <summary>
	/// レビューURL (各プラットフォーム別、変えたい時は上書きして使ってください。)
	/// </summary>
	public static string ReviewURL {
		get {
			// Example: on an Android device where DeviceHelper.IsKindle is false, this returns
			// AndroidReviewURL, the AndroidReview entry. In the editor it returns an empty string
			// without touching LoadedData.
			switch(Application.platform) {
			//Androidの場合
			case RuntimePlatform.Android:
				return DeviceHelper.IsKindle ? AppStringHelper.KindleReviewURL : AppStringHelper.AndroidReviewURL;

			//iOSの場合
			case RuntimePlatform.IPhonePlayer:
				return AppStringHelper.IOSReviewURL;
			
			//エディタなどその他の場合
			default:
				return string.Empty;
			}
		}
	}

	/// <summary>
	/// 宣伝URL (各プラットフォーム別、変えたい時は上書きして使ってください。)
	/// </summary>
	public static string RecommendURL {
		get {
			switch(Application.platform) {
			//Androidの場合
			case RuntimePlatform.Android:
				return DeviceHelper.IsKindle ? AppStringHelper.KindleRecommendURL : AppStringHelper.AndroidRecommendURL;

			//iOSの場合
			case RuntimePlatform.IPhonePlayer:
				return AppStringHelper.IOSRecommendURL;

			//エディタなどその他の場合
			default:
				return string.Empty;
			}
		}
	}

	/// <summary>
	/// 企業ロゴURL (各プラットフォーム別、変えたい時は上書きして使ってください。)
	/// </summary>
	public static string CompanyURL {
		get {
			switch(Application.platform) {
			//Androidの場合
			case RuntimePlatform.Android:
				return DeviceHelper.IsKindle ? AppStringHelper.KindleCompanyURL : AppStringHelper.AndroidCompanyURL;

			//iOSの場合
			case RuntimePlatform.IPhonePlayer:
				return AppStringHelper.IOSCompanyURL;
			
			//エディタなどその他の場合
			default:
				return string.Empty;
			}
		}
	}
#endregion

#region URLs (各プラットフォーム別)
	public static string AndroidReviewURL {
		get {
			init();
			return LoadedData.ContainsKey("AndroidReview") ? (string)LoadedData["AndroidReview"] : string.Empty;
		}
	}
	public static string IOSReviewURL {
		get {
			init();
			return LoadedData.ContainsKey("IOSReview") ? (string)LoadedData["IOSReview"] : string.Empty;
		}
	}
	public static string KindleReviewURL {
		get {
			init();
			return LoadedData.ContainsKey("KindleReview") ? (string)LoadedData["KindleReview"] : string.Empty;
		}
	}

	public static string AndroidRecommendURL {
		get {
			init();
			return LoadedData.ContainsKey("AndroidRecommend") ? (string)LoadedData["AndroidRecommend"] : string.Empty;
		}
	}
	public static string IOSRecommendURL {
		get {
			init();
			return LoadedData.ContainsKey("IOSRecommend") ? (string)LoadedData["IOSRecommend"] : string.Empty;
		}
	}
	public static string KindleRecommendURL {
		get {
			init();
			return LoadedData.ContainsKey("KindleRecommend") ? (string)LoadedData["KindleRecommend"] : string.Empty;
		}
	}

	public static string AndroidCompanyURL {
		get {
			init();
			return LoadedData.ContainsKey("AndroidCompany") ? (string)LoadedData["AndroidCompany"] : string.Empty;
		}
	}
	public static string IOSCompanyURL {
		get {
			init();
			return LoadedData.ContainsKey("IOSCompany") ? (string)LoadedData["IOSCompany"] : string.Empty;
		}
	}
	public static string KindleCompanyURL {
		get {
			init();
			return LoadedData.ContainsKey("KindleCompany") ? (string)LoadedData["KindleCompany"] : string.Empty;
		}
	}
#endregion

}

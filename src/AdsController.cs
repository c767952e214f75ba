using UnityEngine;
using System.Collections;

/// <summary>
/// Ad slots (recorded and logged; the ad networks are not part of the game) and the video reward.
/// </summary>
public class AdsController : MonoBehaviour {
	public static AdsController instance;
	public AdsSettingData movieData;

	public bool banner;
	public bool bigBanner;
	public bool icon1;
	public bool icon2;

	void Awake(){
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start(){
		StartCoroutine(AdsSettingData.loadFromWWW());
	}

	public void bannerShow(){ banner = true; Debug.Log("Ads banner:show"); }
	public void bigBannerShow(){ bigBanner = true; Debug.Log("Ads bigBanner:show"); }
	public void bigBannerHide(){ bigBanner = false; Debug.Log("Ads bigBanner:hide"); }
	public void IconShow1(){ icon1 = true; Debug.Log("Ads icon1:show"); }
	public void IconShow2(){ icon2 = true; Debug.Log("Ads icon2:show"); }
	public void IconHide1(){ icon1 = false; Debug.Log("Ads icon1:hide"); }
	public void IconHide2(){ icon2 = false; Debug.Log("Ads icon2:hide"); }

	/// <summary>
	/// After the tutorial, once enough creatures were knocked away, draws the video network, readies
	/// its video and walks the friend in with the offer (movieRewardChar 2; 1 while readying).
	/// </summary>
	public IEnumerator CheckVideoAds(){
		UserData.StoredData data = UserData.instance.data;
		if(data.tutoProgress != 999 || data.movieRewardChar != 0 || AdsSettingData.Masters == null) yield break;
		if(data.movieRewardCount < data.nextMaxMovieRewardCount) yield break;
		data.movieRewardChar = 1;
		movieData = AdsSettingData.MasterByID(AdsSettingData.RefreshMovieKind());
		Debug.Log("movie ads:" + movieData.adsName);
		if(movieData.id == 0){
			TapjoyIntegration.LoadContent();
			while(!TapjoyIntegration.contentReady) yield return null;
		}
		data.movieRewardChar = 2;
		UserData.Save();
		FriendAction friend = Main.instance.friend.GetComponent<FriendAction>();
		friend.StartCoroutine(friend.MovieAdsAction());
	}

	/// <summary>
	/// The watched video's reward: one item.
	/// </summary>
	public void videoAdsComplete(){
		Debug.Log("videoAdsComplete: item +1");
		UserData.instance.data.itemNum += 1;
		UserData.instance.data.movieRewardTime = TimeHelper.TickSec();
		Main.instance.UpdateExpArea();
	}
}

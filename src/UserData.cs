/*
 * Keeps the player's save state in one lazily created StoredData, packed with MsgPackHelper and
 * stored through ES2 under a single key. Static methods act on the shared instance. Save stamps
 * ModifiedAt before writing, and Load replaces data only when a save exists. The reset helpers
 * rebuild progress and the daily video-ad counters, then save.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UserData {
	private const string SAVE_PATH = "UserData";
	private const string SAVE_PASS = "YOUR_SAVE_PASS";

	private static UserData singleton;
	public StoredData data;

	public class StoredData
	{
		public string UniqueKey;
		public string Name;
		public bool BGMOn;
		public bool SEOn;
		public bool VIBEOn;
		public float BGMVolume;
		public float SEVolume;
		public long CreatedAt;
		public long ModifiedAt;

		public int tutoProgress;
		public int stage;
		public int currentExp;
		public int scene;
		public int[] gotRareChar;
		public int[] gotStoryChar;
		public int[] gotFriendChar;
		public int[] stageComp;
		public int[] sideStoryOpen;
		public int textManageProgress;
		public bool storyComplete;
		public bool endSceneFlg;
		public int itemNum;
		public bool doubleExp;
		public int clearCount;
		public int inChar;
		public List<long> enemyNextTime;
		public long lastSuspendTime;
		public long lastEnemyAppearTime;
		public bool appReview;
		public bool appReviewCrystal;
		public bool appReviewNeverShow;
		public long boostAvailavleTime;
		public long boostOnTime;
		public long movieRewardTime;
		public int movieRewardCount;
		public int nextMaxMovieRewardCount;
		public long movieRewardChar;
		public bool stageInitFlg;
		public bool storyBadge;
		public string nextMovieCountDate; //動画広告の次のカウント更新日
	}
	
	public UserData()
	{
		data = new StoredData();
		// Each new instance gets a fresh GUID key, and BGM and SE start on while VIBEOn stays
		// false.
		data.UniqueKey = Guid.NewGuid().ToString();
		data.BGMOn = data.SEOn = true;
		data.CreatedAt = TimeHelper.TickSec();
	}

	public static UserData instance
	{
		get
		{
			// Created on first access, so Load and Save also go through this getter.
			if (singleton == null)
			{
				singleton = new UserData();
			}
			return singleton;
		}
	}

	public static void Save() {
		BeforeSave ();

		byte[] bytes = MsgPackHelper.Pack (instance.data);
		ES2.Save(bytes, SAVE_PATH );
	}

	private static void BeforeSave()
	{
		instance.data.ModifiedAt = TimeHelper.TickSec ();
	}

	public static void Load() {
		// With no save stored, the defaults set by the constructor remain.
		if (ES2.Exists (SAVE_PATH)) {
			byte[] bytes = ES2.LoadArray<byte>(SAVE_PATH);
			instance.data = (StoredData)MsgPackHelper.UnPack (bytes, typeof(StoredData));
		}
	}
	 	private static void AfterLoad()
	{
	}
	//映像広告の広告視聴確認リセットメソッド
	public static void ResetMovieRewardCount(){

			//次のカウント日
		string nextMovieCountDate = DateTime.Today.ToString ("yyyyMMdd");
		Debug.Log (nextMovieCountDate);
		//カウント日が変わってたら次のカウント更新日を設定
		if (nextMovieCountDate != instance.data.nextMovieCountDate) {
			// On a new day the maximum is zeroed and SetNextMaxMovieRewardCount adds 14 to 17,
			// since the int Random.Range excludes 18. That call also saves, and Save runs again
			// below.
			instance.data.nextMaxMovieRewardCount = 0;
			SetNextMaxMovieRewardCount();
		}

		//次回更新日を次のカウント日に
		instance.data.nextMovieCountDate = nextMovieCountDate;

		Debug.Log (" instance.data.nextMaxMovieRewardCount(ResetMovie...):"+instance.data.nextMaxMovieRewardCount);

		Save ();		

	}
	//映像広告の次の広告視聴回数を設定するメソッド
	public static void SetNextMaxMovieRewardCount(){
		//通常プレイ時に広告視聴した数
		instance.data.movieRewardCount = 0;

		//次回広告視聴できる数を設定
		instance.data.nextMaxMovieRewardCount += UnityEngine.Random.Range (14, 18);
		instance.data.movieRewardChar = 0;

		Debug.Log (" instance.data.nextMaxMovieRewardCount(setNext...):"+instance.data.nextMaxMovieRewardCount);
		UserData.Save ();
	}
	public static void ResetData()
	{
		instance.data.stage = 1;
		instance.data.currentExp = 0;
		instance.data.scene = 1;
		instance.data.clearCount = 0;
		instance.data.doubleExp = false;
		instance.data.tutoProgress = 0;
		// These array sizes fix the slots: 5 rare, 2 friend and 10 story characters, with the
		// first friend and story slots set to 1, and 11 entries each for stageComp and
		// sideStoryOpen.
		instance.data.gotRareChar = new int[5];
		instance.data.gotFriendChar = new int[]{1, 0};
		instance.data.gotStoryChar = new int[]{1,0,0,0,0,0,0,0,0,0};
		instance.data.stageComp = new int[11];
		instance.data.sideStoryOpen = new int[11];
		instance.data.inChar = 0;
		instance.data.textManageProgress = 0;
		instance.data.storyComplete = false;
		instance.data.endSceneFlg = false;
		instance.data.clearCount = 0;
		instance.data.appReview = false;
		instance.data.appReviewCrystal = false;
		instance.data.appReviewNeverShow = false;
		instance.data.boostAvailavleTime = 0;
		instance.data.boostOnTime = 0;
		instance.data.itemNum = 0;
		instance.data.movieRewardTime = 0;
		instance.data.movieRewardChar = 0;
		// Clearing the stored date makes the next ResetMovieRewardCount treat the day as new.
		// SetNextMaxMovieRewardCount adds to the current maximum, which this method does not zero.
		instance.data.nextMovieCountDate = string.Empty;			
		SetNextMaxMovieRewardCount();

		instance.data.stageInitFlg = false;
		instance.data.enemyNextTime = new List<long> ();
		instance.data.boostAvailavleTime = 0;
		instance.data.storyBadge = false;
		UserData.Save();
	}

	public static void SwitchBGMOnOff()
	{
		// The switches only change memory, so Save must be called for them to persist.
		instance.data.BGMOn = !instance.data.BGMOn;
	}
	
	public static void SwitchSEOnOff()
	{
		instance.data.SEOn = !instance.data.SEOn;
	}
	
	public static void SwitchVIBEOnOff()
	{
		instance.data.VIBEOn = !instance.data.VIBEOn;
	}
}

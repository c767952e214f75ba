/*
 * Keeps the player's save data in step with a Parse "UserData" class, keyed by this device's
 * unique identifier. LoadUserData fetches the newest matching record, and restoreUserData copies
 * its columns into UserData.instance. sendUserData finds or creates a record, fills it through
 * setUserDataToParseData and saves it. Update drives both phases: a restore window of up to five
 * seconds, then an upload attempt every sixty seconds, guarded by the uploading flag.
 * parseUserData is shared by load, upload and delete, so whichever query finished last decides
 * which record it holds.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;

public class ParseController : MonoBehaviour {

	private UserData userData;
	
	private float uploadTime = 0;
	/// <summary>
	/// Set while an upload round runs from its lookup to the save call, and Update skips a round
	/// while it is true.
	/// </summary>
	private bool uploading = false;


	/// <summary>
	/// Uploads wait until this is false, which happens either when restoreUserData finishes or
	/// after five seconds in Update.
	/// </summary>
	public bool restoreMode = true;
	private float restoreTimeout = 0f;
	private ParseObject parseUserData;

	/// <summary>
	/// Read once in Awake, then written to the UniqueKey column and matched against it.
	/// </summary>
	private string deviceId;
	private bool quitRequested = false;


	/// <summary>
	/// Set in Awake to the latest instance, and DontDestroyOnLoad keeps the object alive across
	/// scene loads.
	/// </summary>
	public static ParseController instance;

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
		deviceId = SystemInfo.deviceUniqueIdentifier;
	}

	public void LoadUserData()
	{
		userData = UserData.instance;
		
		Debug.Log("#################### Parse Fetch Start");
		var query = ParseObject.GetQuery("UserData")
			.WhereEqualTo("UniqueKey", deviceId);
		// Ordering by updatedAt descending makes FirstAsync return the most recently saved record
		// when several share this device key.
		ParseQuery<ParseObject> processQuery = query.OrderByDescending("updatedAt");
		processQuery.FirstAsync().ContinueWith(task =>
		       {
			        parseUserData = task.Result;
					restoreUserData();
		       });
	}

	// Use this for initialization
	void Start () {
		userData = UserData.instance;
		
	}

	// Update is called once per frame
	void Update () {
		// deleteData's task ends off the main thread, so the app quits from here.
		if (quitRequested) Application.Quit();
		// With a frame time of 0.016 s, for example, the restore window ends after about 313
		// frames, and after that uploads start roughly every 60 s.
		if (restoreMode == true) {
			restoreTimeout += Time.deltaTime;
			if(restoreTimeout > 5f)
			{
				restoreTimeout = 0f;
				restoreMode = false;
			}
		}
		else
		{
			uploadTime += Time.deltaTime;
			if (uploadTime > 60f) {
				uploadTime = 0;
				Debug.Log ("************ uploading:"+uploading);
				// If a previous round is still marked as uploading, this round is dropped, and the
				// next attempt waits another 60 s because uploadTime was already reset.
				if(uploading == true)return;
				uploading = true;
				sendUserData();
			}
		}
	}

	int[] getRestoredIntArray(string colName)
	{
		Debug.Log("Restore Array colName:"+colName);
		// Reads a list column and copies it into a fresh int array, so a stored list [1, 0, 2]
		// gives int[3] {1, 0, 2}.
		var list = parseUserData.Get<IList<int>>(colName);
		var array = new int[list.Count];
		list.CopyTo( array, 0 );
		for(int i=0;i<array.Length;i++)
		{
			Debug.Log("data"+i+":"+array[i]);
			
		}
		return array;
	}
	
	public void restoreUserData()
	{
		Debug.Log("!!!!!!!!!!!!! Restore Data !!!!!!!!!!!!!!!!");
		
		// Column names here mirror the keys written by setUserDataToParseData, so a field renamed
		// in one method must be renamed in the other.
		userData.data.tutoProgress = parseUserData.Get<int>("tutoProgress");
		userData.data.stage = parseUserData.Get<int>("stage");
		userData.data.currentExp= parseUserData.Get<int>("currentExp");
		Debug.Log("aaaaaaaaaaaaaaaaaaa");

		userData.data.scene = parseUserData.Get<int>("scene");
		userData.data.gotRareChar = getRestoredIntArray("gotRareChar");
		userData.data.gotStoryChar = getRestoredIntArray("gotStoryChar");
		userData.data.sideStoryOpen = getRestoredIntArray("sideStoryOpen");
		userData.data.gotFriendChar = getRestoredIntArray("gotFriendChar");
		userData.data.stageComp = getRestoredIntArray("stageComp");
		Debug.Log("bbbbbbbbbbbbbbbbbbbbbbb");

		userData.data.textManageProgress = parseUserData.Get<int>("textManageProgress");
		userData.data.storyComplete = parseUserData.Get<bool>("storyComplete");
		userData.data.endSceneFlg = parseUserData.Get<bool>("endSceneFlg");
		Debug.Log("ccccccccccccccccccccccccccc");

		userData.data.itemNum = parseUserData.Get<int>("itemNum");
		userData.data.doubleExp = parseUserData.Get<bool>("doubleExp");
		userData.data.clearCount = parseUserData.Get<int>("clearCount");
		// inChar and enemyNextTime are not read from the record: inChar is set to 10 and the enemy
		// timer list starts empty. movieRewardCount and nextMaxMovieRewardCount are not restored
		// either and keep their local values.
		userData.data.inChar = 10;
		userData.data.enemyNextTime = new List<long> ();
		Debug.Log("dddddddddddddddddddddddddd");

		userData.data.lastSuspendTime = parseUserData.Get<long>("lastSuspendTime");
		userData.data.lastEnemyAppearTime = parseUserData.Get<long>("lastEnemyAppearTime");
		userData.data.appReview = parseUserData.Get<bool>("appReview");
		userData.data.appReviewCrystal = parseUserData.Get<bool>("appReviewCrystal");
		userData.data.appReviewNeverShow = parseUserData.Get<bool>("appReviewNeverShow");
		Debug.Log("eeeeeeeeeeeeeeeeeeeeeeeeee");

		userData.data.boostAvailavleTime = parseUserData.Get<long>("boostAvailavleTime");
		userData.data.boostOnTime = parseUserData.Get<long>("boostOnTime");

		userData.data.movieRewardTime = parseUserData.Get<long>("movieRewardTime");
		userData.data.movieRewardChar = parseUserData.Get<long>("movieRewardChar");

		userData.data.stageInitFlg = parseUserData.Get<bool>("stageInitFlg");
		userData.data.nextMovieCountDate = parseUserData.Get<string>("nextMovieCountDate");
		userData.data.storyBadge = parseUserData.Get<bool> ("storyBadge");
		Debug.Log ("Restore Completed");

		// Ends the restore window at once, so Update starts counting towards the first upload.
		restoreMode = false;
	}

	public void deleteData(){
		Debug.Log ("******************************** Parse Data Delete");

		// Deletes only the newest matching record, then quits the app on the first Update after
		// the delete task completes.
		var query = ParseObject.GetQuery ("UserData").WhereEqualTo ("UniqueKey", deviceId);
		ParseQuery<ParseObject> processQuery = query.OrderByDescending ("updatedAt");
		processQuery.FirstAsync ().ContinueWith (task => {
			parseUserData = task.Result;
			parseUserData.DeleteAsync().ContinueWith(taskd => {
				quitRequested = true;
			});
		});

	}




	public void sendUserData()
	{
		Debug.Log("********** Starting Parse Upload **************");

		userData = UserData.instance;
		// Set here as well because sendUserData can be called directly, not only from Update.
		uploading = true;
		
		//ネットワーク上にUniquekey無いのでクエリを生成して対象を探す
		var query = ParseObject.GetQuery ("UserData").WhereEqualTo ("UniqueKey", deviceId);
		// This lookup takes the first match without ordering by updatedAt, and when nothing
		// matches the result is null and a new record is created below.
		query.FirstOrDefaultAsync().ContinueWith(task => {
			// A failed lookup ends this round, so the next round can upload again.
			if (task.IsFaulted) {
				uploading = false;
				return;
			}
			
			Debug.Log("********** result ==>"+task.Result);
			//対象無ければ新規でクラス作る
			if(task.Result==null){
				Debug.Log ("********** new **************");
				parseUserData = new ParseObject("UserData");
				
			}
			//対象あったら取ってくる
			else{
				Debug.Log ("********** update **************");
				parseUserData = task.Result;
			}
			//userDataをparseUserDataにコピー
			setUserDataToParseData();
			
			Debug.Log ("********** before save **************");
			
			parseUserData.SaveAsync().ContinueWith( t2 => {
				Debug.Log ("********** saving **************");
				// Each inner exception is logged, with its code when it is a ParseException.
				if ((t2.IsFaulted || t2.IsCanceled) && t2.Exception != null) {
					foreach (var e in t2.Exception.InnerExceptions) {
						ParseException parseException = e as ParseException;
						Debug.Log ("Parse CloudCallStr Error:  " + e.Message + ",  " + (parseException != null ? parseException.Code.ToString() : ""));
					}
				}
			});
			// The flag is cleared as soon as SaveAsync is issued, without waiting for the save to
			// finish.
			uploading = false;

		});
	}
	
	/// <summary>
	/// Writes the in-memory UserData fields into parseUserData under the column names
	/// restoreUserData reads, so parseUserData and userData must already be set, as sendUserData
	/// does.
	/// </summary>
	public void setUserDataToParseData()
	{
		Debug.Log("***** set Parse Data ******");

		// ostype is written on every upload but is not read back by restoreUserData.
		parseUserData["ostype"] = "ANDROID";
		parseUserData["UniqueKey"] = deviceId;
		parseUserData["tutoProgress"] = userData.data.tutoProgress;
		parseUserData["stage"] = userData.data.stage;
		parseUserData["currentExp"] = userData.data.currentExp;
		parseUserData["scene"] = userData.data.scene;

		parseUserData["gotRareChar"] =userData.data.gotRareChar;
		parseUserData["gotStoryChar"] =userData.data.gotStoryChar;
		parseUserData["gotFriendChar"] =userData.data.gotFriendChar;
		parseUserData["stageComp"] =userData.data.stageComp;

		parseUserData["textManageProgress"] = userData.data.textManageProgress;
		parseUserData["storyComplete"] = userData.data.storyComplete;
		parseUserData["endSceneFlg"] = userData.data.endSceneFlg;

		parseUserData["itemNum"] = userData.data.itemNum;
		parseUserData["doubleExp"] = userData.data.doubleExp;
		parseUserData["clearCount"] = userData.data.clearCount;
		parseUserData ["lastSuspendTime"] = userData.data.lastSuspendTime;
		parseUserData["lastEnemyAppearTime"] = userData.data.lastEnemyAppearTime;
		parseUserData ["appReview"] = userData.data.appReview;
		parseUserData ["appReviewCrystal"] = userData.data.appReviewCrystal;
		parseUserData ["appReviewNeverShow"] = userData.data.appReviewNeverShow;


		parseUserData ["boostAvailavleTime"] = userData.data.boostAvailavleTime;
		parseUserData["boostOnTime"] = userData.data.boostOnTime;

		parseUserData["movieRewardTime"] = userData.data.movieRewardTime;
		parseUserData["movieRewardChar"] = userData.data.movieRewardChar;

		parseUserData["stageInitFlg"] = userData.data.stageInitFlg;
		parseUserData["sideStoryOpen"] = userData.data.sideStoryOpen;

		parseUserData["storyBadge"] = userData.data.storyBadge;
		parseUserData["nextMovieCountDate"] = userData.data.nextMovieCountDate;
	}
	
}

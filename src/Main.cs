/*
 * Runs the main game scene. Awake loads saved user data and the master tables, and Start runs
 * Init, which waits for asset bundles outside the first tutorial, places the characters, restores
 * enemies, and then opens the pending story or the stage opening. Enemies come from CreateEnemy,
 * capped at 10 objects tagged "enemy". Update spawns one whenever the oldest timestamp queued in
 * enemyNextTime has passed. CheckExp shows threshold messages and moves to the next scene at the
 * clear point, and OnCompleteCo then advances the scene, the stage or the loop count, with state
 * kept in the shared UserData object and saved often.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;

public class Main : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to this component.
	/// </summary>
	public static Main instance;
	public GameObject uiroot;
	public GameObject mainPlayer;
	public GameObject friend;
	public bool playerMoving;
	public GameObject lockObj;//ロック表示
	public float secTime;
	
	public GameObject currentExpObj;
	public GameObject maxExpObj;
	public GameObject expMeterObj;
	public GameObject frontFadeMain;
	public GameObject  doubleInfoObj;
	public GameObject BGImage;
	public GameObject TopImage;
	public Text StageTitle;
	public Text ItemNumText;
	public AssetBundle		assetBundleBG;
	public AssetBundle		assetBundleChibiChar;
	public AssetBundle		assetBundleSound;
	/// <summary>
	/// Set at the end of Awake; Update spawns no queued enemies before it is true.
	/// </summary>
	public bool 	dataLoaded; 
	public GameObject StoryBadge;
	public int shareBoostAvailMinutes;
	/// <summary>
	/// Makes ResumeProcess run once per resume; SuspendProcess clears it again.
	/// </summary>
	bool resumeFlg;
	public GameObject UIBG;
	
	/// <summary>
	/// Written through SetTapEnabelFlg; kept false during loading, fades and scene changes.
	/// </summary>
	public bool TapEnableFlg;
	
	UserData		userData; 
	
	void Awake()
	{ 

		frontFadeMain.SetActive(true);
		instance = this;
		userData = UserData.instance;
		UserData.Load();
		// A save that has never cleared the game and is at tutorial step 40 or earlier is wiped,
		// so the tutorial starts over.
		if(userData.data.tutoProgress <= 40 && userData.data.clearCount == 0)
		{
			UserData.ResetData(); 
		}
		
		TapjoyIntegration.Init();
		
		instance.SetTapEnabelFlg(false);
		// Loaded before Start because Init and the stage lookups read these tables.
		StageData.LoadMasters(); 
		EventTextData.LoadMasters(); 
		StoryScriptData.LoadMasters(); 
		TextManageData.LoadMasters(); 
		StoryCharData.LoadMasters();
		RareCharData.LoadMasters(); 
		FriendCharData.LoadMasters();
		StageCharData.LoadMasters();
		InitPositionData.LoadMasters();
		TextData.LoadMasters();
		ChibiCharData.LoadMasters();
		SideStoryData.LoadMasters();
		
		dataLoaded = true;
	}
	 
	void Start()
	{ 
		StageStart();
	}
	 
	void StageStart()
	{
		StartCoroutine(Init());
	}
	
	IEnumerator Init()
	{  
		AdsController.instance.bannerShow();
		
		// Tutorial steps 51, 61, 71 and 72 are not kept across a restart; they fall back to 50.
		if(userData.data.tutoProgress == 51 || userData.data.tutoProgress == 61 ||userData.data.tutoProgress == 71 ||userData.data.tutoProgress == 72)
		{
			userData.data.tutoProgress = 50;
		}
		
		
		UserData.instance.data.movieRewardChar = 0;
		Debug.Log(string.Concat("aaaa Stage:",userData.data.stage));
		Debug.Log(string.Concat("aaaa Scene:",userData.data.scene));
		Debug.Log("***********************Master Data Loaded"); 
		
		AssetBundleController.instance.isError = false;
		
		//最初のチュートリアルでは何もしない。
		if(userData.data.stage == 1 && userData.data.clearCount == 0) 
		{
			
		}
		else
		{
			// Outside the first tutorial the tutorial is marked done (999). The loop polls every
			// half second and exits only once AssetBundleController reports loaded.
			userData.data.tutoProgress = 999;
			StartCoroutine(AssetBundleController.instance.StartLoad());
			while(true) 
			{  
				if(AssetBundleController.instance.loaded == true)
					break;
				yield return new WaitForSeconds(0.5f); 
			}
		}
		// A load error is only logged; setup continues.
		if(AssetBundleController.instance.isError == true)
		{
			Debug.Log("############# ASSET BUNDLE DOWNLOAD ERROR ###########");
		}
		
		Debug.Log("mainPlayer Friend Setup!");
		mainPlayer.GetComponent<PlayerAction>().Setup();
		friend.GetComponent<FriendAction>().Setup();
		
		maxExpObj.GetComponent<Text>().text = StageData.MasterByID(userData.data.stage).clearpoint.ToString();
		StageTitle.text = StageData.MasterByID(userData.data.stage).name;
		Debug.Log(string.Concat("exp:",userData.data.currentExp));
		
		// Type 0 keeps the saved inChar count when rebuilding enemies, unlike the resume after a
		// pause.
		ResumeProcess(0);
		UpdateExpArea();
		
		Debug.Log("*************************progress:" + userData.data.textManageProgress + "storyCompleteFlg:" +  userData.data.storyComplete);
		
		secTime = 0; 
		
		SetTapEnabelFlg(true);
		StoryBadge.SetActive(userData.data.storyBadge);
		
		
		
		mainPlayer.transform.position = new Vector3(0,0,0);
		friend.transform.position = new Vector3(-5f,-1.8f,0);
		// Scene 2 is the play phase: its BGM comes from the current text entry and the icon ads
		// are shown.
		if(userData.data.scene == 2)
		{
			BGMManager.instance.playBGM(TextManageData.MasterByID(userData.data.textManageProgress).bgm);
			AdsController.instance.IconShow1();
			AdsController.instance.IconShow2();
			AdsController.instance.bigBannerHide();

		}
		SetBGImage();
		GameObject splashImage = GameObject.Find("SplashCanvas");
		if(splashImage != null)
		{
			Destroy(splashImage);
		}
		frontFadeMain.SetActive(false);
		// An unfinished story reopens at the entry textManageProgress points to.
		if(!userData.data.storyComplete)
		{
			TextManageData manage = TextManageData.MasterByID(userData.data.textManageProgress);
			showTalkWindow(manage);
		}
		
		if(userData.data.scene == 2)
		{
		
			// After the first tutorial, a play scene whose stageInitFlg is false has not shown its
			// opening yet, so StageStartCo plays it and Init ends here.
			if(userData.data.stage >= 2 || (userData.data.stage == 1 && userData.data.clearCount > 0))
			{
				if(!userData.data.stageInitFlg)
				{
					GameStart();
					yield break;
				}
			}
			
			mainPlayer.GetComponent<PlayerAction>().updateRandomWalkTime();
			
		}
		
	}
	
	void ResumeProcess(int type)
	{
		Debug.Log("resumeFlg:" + resumeFlg);
		if(resumeFlg)return;
		
		//チュートリアル終了前にはエネミーの発生は行わない
		if(userData.data.tutoProgress <= 40 && userData.data.clearCount == 0)return;
		
		// Set before spawning, so a second resume without a suspend in between does nothing.
		resumeFlg = true;
		
		if(userData.data.enemyNextTime == null)
		{
			userData.data.enemyNextTime = new List<long>();	
		}
		
		// charSub is the number of the 10 slots that are neither queued nor saved as on screen.
		// Adding it to inChar brings the total to 10: with 3 queued and 4 saved, charSub is 3,
		// inChar becomes 7, and 7 enemies are created.
		int charSub = 10 - (userData.data.enemyNextTime.Count + userData.data.inChar);
		
		Debug.Log("charSub:" + charSub + "  type:" + type);
		
		Debug.Log("inChar:" + userData.data.inChar);
		userData.data.inChar += charSub;
		
		// After a pause (type 1) no enemies are made from inChar; the count check below decides
		// instead.
		if(type == 1)
		{
			userData.data.inChar = 0;	
		} 
		
		for(int i =0; i < userData.data.inChar; ++i)
		{ 
			CreateEnemy(true);
		}
		
		// If on-screen plus queued enemies is not exactly 10, ten spawns are tried; CreateEnemy
		// stops adding at 10 tagged enemies, and incharFlg true leaves the queue untouched.
		if(GameObject.FindGameObjectsWithTag("enemy").Length + userData.data.enemyNextTime.Count != 10)
		{
			for(int i =0; i< 10;++i)
			{
				CreateEnemy(true);
			}
		}
		
		UserData.ResetMovieRewardCount();
		
		// The review reward of one item is granted once, guarded by appReviewCrystal.
		if(userData.data.appReview == true && UserData.instance.data.appReviewCrystal == false)
		{
			UserData.instance.data.itemNum += 1;
			UserData.instance.data.appReviewCrystal = true;
			UserData.Save();
		}
	
		StartCoroutine(AdsController.instance.CheckVideoAds());
	
	
	}
	
	/// <summary>
	/// Pausing stores enemy state; returning calls ResumeProcess(1), which runs only because
	/// SuspendProcess cleared resumeFlg.
	/// </summary>
	void	OnApplicationPause(bool pause)
	{
		Debug.Log("*******OnApplicationPause");
		if(pause)
		{
			SuspendProcess();
		}
		else
		{
			GoodAdHelper.LoadShowGoodAd();
			ResumeProcess(1);
		}
	}

	//中断した時の処理
	public void SuspendProcess()
	{
		// The on-screen count is stored in inChar for the next ResumeProcess.
		userData.data.inChar = GameObject.FindGameObjectsWithTag("enemy").Length;
		Debug.Log(string.Concat("inCharCount:",userData.data.inChar));
		Debug.Log(string.Concat("enemyNextTimeCount",userData.data.enemyNextTime.Count));
		userData.data.lastSuspendTime = TimeHelper.TickSec();
		resumeFlg = false;
		UserData.Save();
	}
	
	/// <summary>
	/// An empty bgimage keeps the current background. The top overlay is cleared on each call and
	/// only stages 8 and 9 set one.
	/// </summary>
	void SetBGImage()
	{
		string newBg = StageData.MasterByID(userData.data.stage).bgimage; 
		Debug.Log("afterBg:" +newBg);
		if(newBg != string.Empty)
		{
			BGImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(newBg); 
		}
		
		TopImage.GetComponent<SpriteRenderer>().sprite = null;
		
		if(userData.data.stage == 8 || userData.data.stage == 9)
		{
			TopImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("player_7_5"); 
			TopImage.transform.position = new Vector3(1.61f,-3.51f,0);
			TopImage.transform.localScale = new Vector3(0.7f,0.7f,1);
		}
	}
	
	void GameStart()
	{
		StartCoroutine(StageStartCo());
	}
	
	/// <summary>
	/// Stage opening: taps are disabled and the screen fades in over 3 seconds. The player then
	/// walks from x -5 to 0 in 3 seconds and stands for 1 second, after which taps return and the
	/// share prompt appears.
	/// </summary>
	IEnumerator StageStartCo() 
	{ 
		Debug.Log("********************** StageStartCo *********************");
		instance.SetTapEnabelFlg(false); 
		FadeUIImage fade = frontFadeMain.GetComponent<FadeUIImage>();
		mainPlayer.transform.position = new Vector3(-5f,-0.7f,0);
		Debug.Log("******* Mother Pos:" + mainPlayer.transform.position.x);
		mainPlayer.GetComponent<PlayerAction>().Right();
		
		//チュートリアルの間は固定で敵を出現させる
		
		if(userData.data.stage == 1 && userData.data.clearCount == 0)
		{
			// The first tutorial places six enemies at fixed positions; the last is named
			// tutoenemy.
			GameObject obj;
			obj = Instantiate((GameObject)Resources.Load("Enemy")) as GameObject;
			obj.transform.position = new Vector3(-1.81f,-1.49f,0);
			obj.GetComponent<Enemy>().Setup();
			
			
			obj = Instantiate((GameObject)Resources.Load("Enemy")) as GameObject;
			obj.transform.position = new Vector3(-0.87f,0.49f,0);
			obj.GetComponent<Enemy>().Setup();
			
			
			obj = Instantiate((GameObject)Resources.Load("Enemy")) as GameObject;
			obj.transform.position = new Vector3(0.63f,1.58f,0);
			obj.GetComponent<Enemy>().Setup();
			
			obj = Instantiate((GameObject)Resources.Load("Enemy")) as GameObject;
			obj.transform.position = new Vector3(1.34f,-2.59f,0);
			obj.GetComponent<Enemy>().Setup();
			
			obj = Instantiate((GameObject)Resources.Load("Enemy")) as GameObject;
			obj.transform.position = new Vector3(1.91f,1.07f,0);
			obj.GetComponent<Enemy>().Setup();
			
			obj= Instantiate((GameObject)Resources.Load("Enemy")) as GameObject;
			obj.transform.position = new Vector3(2.03f,-0.69f,0);
			obj.name = "tutoenemy";
			obj.GetComponent<Enemy>().Setup();
			
		}
		
		
		
		// BGM comes from the first scene-2 text entry of the current stage.
		BGMManager.instance.playBGM(TextManageData.GetByStageAndScene(userData.data.stage,2)[0].bgm);
		fade.from = 1f;
		fade.to = 0;
		fade.tweenDuration = 3f;
		frontFadeMain.SetActive(true);
		
		fade.Fade();
		yield return new WaitForSeconds(3f);
		mainPlayer.GetComponent<PlayerAction>().Walk();
		iTween.MoveTo(mainPlayer,iTween.Hash("x",0,"time",3f,"easetype",iTween.EaseType.linear));

		// Waits slightly longer than the 3-second tween so the move has ended before Stand.
		yield return new WaitForSeconds(3.1f);
		
		
		mainPlayer.GetComponent<PlayerAction>().Stand();
		yield return new WaitForSeconds(1f);
		
		// In the first tutorial, progress becomes step 5 once the opening ends.
		if(userData.data.stage == 1 && userData.data.clearCount == 0)
		{
			userData.data.tutoProgress = 5;
		}
		
		instance.SetTapEnabelFlg(true);
		frontFadeMain.SetActive(false);
		
		mainPlayer.GetComponent<PlayerAction>().updateRandomWalkTime();
		
		UpdateExpArea();	
		
		// Lets a saved exp that already meets a threshold or the clear point take effect right
		// away.
		CheckExp();
		
		if(userData.data.stage > 1 || (userData.data.stage == 1 && userData.data.clearCount > 0))
		{
			// Share prompt: accepting starts a StageStart screenshot share; declining goes on to
			// the review prompt.
			DialogManager.Instance.SetLabel(TextData.MasterByID(12).text,TextData.MasterByID(13).text,TextData.MasterByID(14).text);
			DialogManager.Instance.ShowSelectDialog(TextData.MasterByID(2200).text,TextData.MasterByID(35).text,(result) =>
			{
				if (result)
				{
					Screenshot.instance.scrMode = (int)ScreenShotMode.StageStart;
					Screenshot.instance.shareText = StageData.MasterByID(UserData.instance.data.stage).shareText;
					Screenshot.instance.SSStart(true);
					return;
				}

				ShowReviewDialog();

			});
		}
		
		// Marks the opening as played so Init will not start it again for this stage.
		userData.data.stageInitFlg = true;
		UserData.Save();
		yield return null;
	}
	
	/// <summary>
	/// Offered only on stages 4, 8 and 9, and only while the user has not reviewed, claimed the
	/// reward or chosen never to see it. Accepting sets appReview, which ResumeProcess later turns
	/// into the item reward.
	/// </summary>
	public void ShowReviewDialog()
	{
		if(UserData.instance.data.stage == 4 || userData.data.stage == 8 || userData.data.stage == 9)
		{

			if( UserData.instance.data.appReviewNeverShow == false && UserData.instance.data.appReview == false && UserData.instance.data.appReviewCrystal == false)
			{
				DialogManager.Instance.SetLabel(TextData.MasterByID(12).text,TextData.MasterByID(14).text,TextData.MasterByID(14).text);

				DialogManager.Instance.ShowSelectDialog(TextData.MasterByID(2201).text,TextData.MasterByID(2207).text,(result) =>
				{
					if (result)
					{
						UserData.instance.data.appReview = true;
						UserData.Save();
						Application.OpenURL("https://play.google.com/store/apps/details?id=com.Zenrotro.Mother&hl=ja");
					}
				});
			}
		}
	}
	
	void Update()
	{ 
		
		// Every collider under the click point is collected, but only the enemy with the highest
		// sortOrder gets OnClick.
		if (Input.GetMouseButtonDown(0))
		{
			Vector2 touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D[] hits = Physics2D.OverlapPointAll(touchPoint);
			
			List<Enemy> clickedEnemy = new List<Enemy>();
			
			foreach (Collider2D c in hits)
			{
				if (c.transform.gameObject.GetComponent<Enemy>() != null)
				{
					clickedEnemy.Add(c.transform.gameObject.GetComponent<Enemy>());
				}
				
			}
			
			if(clickedEnemy.Count > 0)
			{
				Enemy[] enemyArray = clickedEnemy.ToArray();
				
				Enemy topEnemy = enemyArray.OrderByDescending(m=>m.sortOrder).FirstOrDefault();
				
				topEnemy.OnClick();
			}
			
			
		}
		
		
		
		// Spawns at most one enemy per frame once the oldest queued time has passed. In the first
		// tutorial this is held back while exp is 6 or less, leaving the entry queued.
		if(userData.data.enemyNextTime != null)
		if(userData.data.enemyNextTime.Count > 0)
		if(dataLoaded == true)
		if(userData.data.enemyNextTime[0] < TimeHelper.TickSec())
		{
			if(!(userData.data.stage == 1 && userData.data.currentExp <= 6 && userData.data.clearCount == 0))
			{
				CreateEnemy(false);
			}
		}
		
	}
	
	/// <summary>
	/// incharFlg true spawns without using a queue entry. False removes the head entry first, even
	/// when the cap of 10 then blocks the spawn. New enemies are placed at random within x
	/// -2.5..2.5 and y -3.03..1.58.
	/// </summary>
	void CreateEnemy(bool incharFlg)
	{
		Debug.Log("#########################Create Enemy count=" + userData.data.enemyNextTime.Count);
		if(userData.data.enemyNextTime != null)
		if(userData.data.enemyNextTime.Count > 0 )
		{
			Debug.Log(string.Concat("Now:",TimeHelper.TickSec(),"    EnemyTime:",userData.data.enemyNextTime[0]));
			if(incharFlg == false)
			{
				userData.data.enemyNextTime.RemoveAt(0);
			}
		}
		if(GameObject.FindGameObjectsWithTag("enemy").Length >= 10) return;
		
		GameObject obj = (GameObject)Resources.Load("Enemy");
		GameObject obj2 = Instantiate(obj) as GameObject;
		obj2.GetComponent<Enemy>().updateRandomWalkTime();
		obj2.transform.position = new Vector3(UnityEngine.Random.Range(-2.5f,2.5f),UnityEngine.Random.Range(-3.03f,1.58f),0);
		obj2.GetComponent<Enemy>().Setup();
		
		
		UserData.instance.data.lastEnemyAppearTime = TimeHelper.TickSec();
		UserData.Save();
		
	}
	
	/// <summary>
	/// Advances to the next scene and makes its first text entry the current progress. endSceneFlg
	/// is set when the stage has no further scene; e.g. moving to scene 4 with nothing listed for
	/// scene 5 sets it, and OnCompleteCo reads it to finish the stage.
	/// </summary>
	IEnumerator NextScene(bool fadeout)
	{
		userData.data.scene++;
		//マスタから、次のメッセージIDを取り出す
		TextManageData	manage = TextManageData.GetByStageAndScene(UserData.instance.data.stage,userData.data.scene)[0];
		userData.data.textManageProgress = manage.id;
		userData.data.storyComplete = false;
		
		if(TextManageData.GetByStageAndScene(UserData.instance.data.stage,userData.data.scene+1).Length == 0)
		{
			userData.data.endSceneFlg = true;
		}
		else
		{
			userData.data.endSceneFlg = false;
		}
		
		UserData.Save();
		
		
		// With fadeout, the screen fades to black over 3 seconds before the story window opens.
		if(fadeout == true)
		{
			Debug.Log("*************** FadeOut");
			frontFadeMain.GetComponent<Image>().color = new Color(0f,0f,0f,0f);
			frontFadeMain.SetActive(true);
			frontFadeMain.GetComponent<FadeUIImage>().Fade(0f,1f,3f);
			yield return new WaitForSeconds(3f);
		}
		
		showTalkWindow(manage);
	}
	
	public void startEnemyMove()
	{
		
	}
	
	public void UpdateExpArea()
	{
		currentExpObj.GetComponent<Text>().text = userData.data.currentExp.ToString();
		maxExpObj.GetComponent<Text>().text = StageData.MasterByID(userData.data.stage).clearpoint.ToString();
		// The float casts avoid integer division; 15 of a clear point of 60 fills 0.25.
		expMeterObj.GetComponent<Image>().fillAmount = (float)userData.data.currentExp / (float)StageData.MasterByID(userData.data.stage).clearpoint;
		ItemNumText.text = userData.data.itemNum.ToString();
		
		// The double marker shows with doubleExp or after any full clear.
		doubleInfoObj.SetActive(userData.data.doubleExp || userData.data.clearCount > 0);
		
		StartCoroutine(AdsController.instance.CheckVideoAds());

		UserData.Save();
	}
	
	public void CheckExp()
	{
		TextManageData[] manageArray = TextManageData.GetByStageAndScene(userData.data.stage,userData.data.scene);
		
		// A message fires when exp equals an entry's point. With doubleExp, or after a clear, exp
		// one past the point also matches, so point 10 fires at exp 10 or 11.
		foreach( TextManageData manage in manageArray)
		{
			//経験値がメッセージが必要なしきい値に一致したらメッセージを出す
			if(userData.data.currentExp == manage.point || ((userData.data.doubleExp || userData.data.clearCount > 0)  && userData.data.currentExp-1 == manage.point))
			{
				userData.data.textManageProgress = manage.id;
				UserData.Save();
				Debug.Log("manage.id:" + manage.id + "  manage.text:" + manage.text);
				// Entries with empty text only move textManageProgress. Others show a tutorial
				// window for 5 seconds, with each colon turned into a line break.
				if(manage.text != string.Empty)
				{
					GameObject win = uiroot.LoadAndAddChild("TutoWindow");
					win.transform.localPosition = new Vector3(0,355,0);
					win.GetComponent<TutorialWindow>().Setup(manage.text.Replace(":","\r\n"),manage.charImg);
					Destroy(win,5f);
				}
			}
			
		}
		
		// Reaching the clear point disables taps and starts NextScene with a fade.
		if(userData.data.currentExp >= StageData.MasterByID(userData.data.stage).clearpoint)
		{
			instance.SetTapEnabelFlg(false);
			StartCoroutine(NextScene(true));
			
		}
	}
	
	/// <summary>
	/// Opens the story popup for the entry; the subscribed OnComplete starts OnCompleteCo when the
	/// talk ends.
	/// </summary>
	void showTalkWindow(TextManageData manage)
	{
		AdsController.instance.IconHide1();
		AdsController.instance.IconHide2();
		
		GameObject win = uiroot.LoadAndAddChild("StoryPrefab");
		win.transform.localPosition = Vector3.zero;
		StoryPopupController spController = win.GetComponent<StoryPopupController>();
		spController.onComplete += OnComplete;
		frontFadeMain.SetActive(false);
		spController.textManageData = manage;
		UserData.Save();
		SetBGImage();
		
		spController.StartTalk(0,userData.data.stage); 
	}
	
	void OnComplete(bool stageLastFlg) 
	{
		StartCoroutine(OnCompleteCo());
	}
	
	/// <summary>
	/// Scene 1 is the story intro, after which scene 2 begins through GameStart. Scene 2 only sets
	/// the flag and saves. Later scenes either move to the next scene or, when endSceneFlg is set,
	/// finish the stage.
	/// </summary>
	IEnumerator OnCompleteCo() 
	{
		userData.data.storyComplete = true;
		
		if(userData.data.scene == 1)
		{
			userData.data.scene++;
			GameStart();
		}
		else if(userData.data.scene > 2)
		{
			Debug.Log("EndSceneFlg" + userData.data.endSceneFlg);
			if(userData.data.endSceneFlg)
			{ 
				// Uses stage-1 and id-1 as indices, so these ids are expected to be 1 or more.
				userData.data.stageComp[userData.data.stage-1] = 1;
				//ここからサイドストーリー開放処理
				SideStoryData[] sidStoryArray =  SideStoryData.MasterByStageAndLoopCount(userData.data.stage,userData.data.clearCount);
				
				foreach(SideStoryData dt in sidStoryArray)
				{
					userData.data.sideStoryOpen[dt.id-1] = 1;
					userData.data.storyBadge = true;
					StoryBadge.SetActive(true);
				}

				
				//ストーリーキャラ獲得処理
				int cnt = 0;
				// gotStoryChar is indexed by each entry's position in StoryCharData.Masters, not
				// by its id; positions past the array length are skipped.
				foreach(StoryCharData dt in StoryCharData.Masters)
				{
					if(dt.stage == userData.data.stage)
					{
						if(userData.data.gotStoryChar.Length > cnt)
							userData.data.gotStoryChar[cnt] = 1;
					}
					cnt++;
				}
				
				// The same position-based marking applies to friend characters.
				cnt = 0;
				//仲間の子供の出現フラグを立てる
				foreach(FriendCharData dt in FriendCharData.Masters)
				{
					if(dt.stage == userData.data.stage)
					{
						if(userData.data.gotFriendChar.Length > cnt)
							userData.data.gotFriendChar[cnt] = 1;
					}
					cnt++;
				}
				
				cnt = 0;
				
				userData.data.endSceneFlg = false;
				userData.data.scene = 2;
				userData.data.currentExp = 0;
				
				// Stage order: 1 to 7 in sequence, then 8 on an even clearCount or 9 on an odd
				// one; 8 leads to 10, 9 to 11, and 10 or 11 end the loop. With clearCount 1, stage
				// 7 goes to 9 and then 11.
				if(userData.data.stage < 7) 
				{
					userData.data.stage++;
					userData.data.tutoProgress = 999;
					UserData.Save();
				}
				else if(userData.data.stage == 7)
				{
					if(userData.data.clearCount % 2 == 0)
					{
						userData.data.stage = 8; 
					}
					else
					{
						userData.data.stage = 9; 
					}
				}
				else if(userData.data.stage == 8)
				{
					userData.data.stage = 10;
					UserData.Save();
				} 
				else if(userData.data.stage == 9)
				{
					userData.data.stage = 11;
					UserData.Save();
				} 
				else if(userData.data.stage == 10 || userData.data.stage == 11)
				{
					// End of a loop: back to stage 1, scene 1, with clearCount raised; clearing
					// stageInitFlg replays the stage opening.
					userData.data.stage = 1;
					userData.data.scene = 1;
					userData.data.clearCount++;
					userData.data.storyComplete = false;
					userData.data.textManageProgress = TextManageData.GetByStageAndScene(userData.data.stage,1)[0].id;
					userData.data.stageInitFlg = false;
					// The first full clear shows the bonus window instead of reloading, adding 2
					// items with doubleExp. Later clears unload bundles and reload the Main scene.
					if(userData.data.clearCount == 1)
					{
						GameObject bonusWin;
						if(userData.data.doubleExp == true)
						{
							userData.data.itemNum += 2;
						}
						UserData.Save();
						
						
						
						bonusWin = uiroot.LoadAndAddChild("ClearBonusWin");
						bonusWin.transform.localPosition = Vector3.zero;
						yield break;
					}
					else
					{ 
						UserData.Save();
						AssetBundleController.instance.UnloadAll();
						Application.LoadLevel("Main");
						yield break;
					} 
				} 
				// On a normal advance, progress points at the new stage's first scene-2 entry
				// before the download window opens.
				userData.data.textManageProgress = TextManageData.GetByStageAndScene(userData.data.stage,2)[0].id;
				UserData.Save();
				StartCoroutine(NextStageProcess());
				
				
				
			}else
			{
				instance.SetTapEnabelFlg(false);
				StartCoroutine(NextScene(false));

			}
		}
		
		UserData.Save();
		yield return null;
	}
	
	//次の章の敵などを事前ダウンロードする
	public IEnumerator NextStageProcess()
	{
		userData.data.stageInitFlg = false; 
		UserData.Save();
		AssetBundleController.instance.UnloadAll();
	
		AdsController.instance.bigBannerShow();
		GameObject nextObj = uiroot.LoadAndAddChild("NextStageWin");
		
		nextObj.transform.localPosition = Vector3.zero;
		NextStageProcess next = nextObj.GetComponent<NextStageProcess>();
		
		var progressTime = TimeHelper.TickSec();
		
		next.SetProgress(0f);
		
		StartCoroutine(AssetBundleController.instance.StartLoad());
		// Progress jumps to 0.6 when loading starts; it does not follow the real load.
		next.SetProgress(0.6f);
		while(true)
		{
			if(AssetBundleController.instance.loaded == true)
				break;
			yield return new WaitForSeconds(0.5f);
		}
		
		// Keeps the window up for at least 5: if 2 have passed, subTime is 3 and it waits 3 more;
		// at 5 or more there is no wait.
		var subTime = 5 - (TimeHelper.TickSec() - progressTime);
		
		if(subTime > 0)
		yield return new WaitForSeconds(subTime);
		
		AssetBundleController.instance.UnloadAll();
		next.SetProgress(1f);
		
		// Saves the enemy count and clears resumeFlg before the next button is enabled.
		SuspendProcess();
		
		next.waitText.SetActive(false);
		next.nextButton.SetActive(true);
		
	}
	
	public void OnClickOpenItemWin()
	{
		SoundEffect.Play("se_Button");
		GameObject win = uiroot.LoadAndAddChild("ItemWindow");
		win.transform.localPosition = Vector3.zero;
		win.GetComponent<ItemWinController>().Setup();
	}
	
	public void ItemUse()
	{
		// The fade image turns white for the item effect; ItemUseCo sets it back to black at the
		// end.
		frontFadeMain.GetComponent<Image>().color = Color.white;
		StartCoroutine(ItemUseCo());
	}
	
	IEnumerator ItemUseCo()
	{
		if(GameObject.Find("TutoWindow") != null)
		{
			Destroy(GameObject.Find("TutoWindow"));
		}
		
		instance.SetTapEnabelFlg(false);
		UpdateExpArea();
		SoundEffect.Play("se_Item");
		FadeUIImage fade = frontFadeMain.GetComponent<FadeUIImage>();
		fade.GetComponent<Image>().color = new Color(1f,1f,1f,0f);
		frontFadeMain.SetActive(true);
		fade.Fade(0,1,3f);
		// Behind a 3-second fade to white, all enemies are destroyed and 10 new ones spawned
		// before the fade back.
		yield return new WaitForSeconds(3.3f);
		
		GameObjectHelper.DestroyByTag("enemy");
		
		yield return new WaitForSeconds(0.5f);
		for(int i=0;i<10;++i)
		{
			CreateEnemy(true);
		}
		
		fade.Fade(1,0,3f);
		
		yield return new WaitForSeconds(3.3f);
		
		frontFadeMain.SetActive(false);
		
		frontFadeMain.GetComponent<Image>().color = Color.black;
		
		instance.SetTapEnabelFlg(true);
	
		// Using the item empties every pending enemy time.
		userData.data.enemyNextTime = new List<long>();
		
		// Tutorial step 72 moves to 80 once the item has been used.
		if(userData.data.tutoProgress == 72)
		{ 
			userData.data.tutoProgress = 80;
			UserData.Save();
		}
		
		yield break;
	}
	
	public void SetTapEnabelFlg(bool v)
	{
		TapEnableFlg = v;
	}
	
}

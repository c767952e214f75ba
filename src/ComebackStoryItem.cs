/*
 * Plays one stage's story parts when tapped. OnClick locks further taps and loads that stage's
 * TextManageData. PlayStory fades a black overlay in, creates a StoryPrefab, picks the entry to
 * talk through and starts it. When a talk ends, OnComplete unlocks taps and either restores the
 * progress BGM or, through CompleteCo, advances manageCount and plays the next part.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ComebackStoryItem:MonoBehaviour{

	public int stage;
	public Text descriptionLabel;
	public bool tapDisableFlg;

	// Use this for initialization
	void Start () {
		tapDisableFlg = false;
	}

	// Update is called once per frame
	void Update () {
	}
	//クリックした場合の挙動
	public void OnClick () {
		if (tapDisableFlg) {
			return;
		}
		// A stage of -1 makes the item ignore taps.
		if (stage == -1) {
			return;
		}
		tapDisableFlg = true;
		manageCount = 0;
		textManage = TextManageData.GetByStage(stage);
		StartCoroutine (PlayStory ());
	}
	private TextManageData[] textManage;
	private int manageCount;
	private IEnumerator PlayStory(){
		var fade = Main.instance.frontFadeMain.GetComponent<FadeUIImage>();
		// Set to transparent black before it is shown, so the 0.5-second fade rises from alpha 0,
		// and moved to last sibling so it draws above the other UI.
		Main.instance.frontFadeMain.GetComponent<Image>().color = new Color (0, 0, 0, 0);
		Main.instance.frontFadeMain.SetActive(true);
		Main.instance.frontFadeMain.transform.SetAsLastSibling();
		fade.Fade(0, 1, 0.5f);
		
		yield return new WaitForSeconds(0.5f);
		
		Debug.Log("****** Complete FullChar Image Load");
		var obj = UGUITools.LoadAndAddChild(Main.instance.uiroot, "StoryPrefab");
		obj.transform.localPosition = Vector3.zero;
		var story = obj.GetComponent<StoryPopupController>();
		story.onComplete += OnComplete;
		
		TextManageData man = null;
		while(true){
			man = textManage[manageCount];
			
			// Skips entries, one per frame, until one has start above 0 or belongs to another
			// stage; for example, starts 0, 0, 1 move manageCount from 0 to 2.
			if(man.start > 0){
				break;
			}
			if(man.stage != stage){
				break;
			}

			manageCount++;
			yield return null;
		}
		if(man == null){
			yield break;
		}
		story.textManageData = man;
		ComebackStoryController.instance.CBWinBG.SetActive(true);
		story.StartTalk(1, stage);
		
		yield return null;
	}
		
		void OnComplete(bool stageLastFlg){
			tapDisableFlg = false;
			Main.instance.frontFadeMain.SetActive(false);
			if(stageLastFlg){
				BGMManager.instance.playBGM(TextManageData.MasterByID(UserData.instance.data.textManageProgress).bgm);
				ComebackStoryController.instance.CBWinBG.SetActive(false);
			}else{
				StartCoroutine(CompleteCo());
			}
		}


	private IEnumerator CompleteCo ()
	{
		Debug.Log ("manageCount:" + manageCount + "  len" + textManage.Length);
			if (manageCount < textManage.Length - 1) {
				while (true) {
					// GameObject.Find sees only active objects, so this waits until no active
					// object named Story remains.
					if (GameObject.Find ("Story") == null) {
						break;
					}
					yield return null;
				}

				manageCount++;
				yield return new WaitForSeconds (0.2f);
				StartCoroutine (PlayStory ());		
			} else {
				BGMManager.instance.playBGM(TextManageData.MasterByID(UserData.instance.data.textManageProgress).bgm);
				ComebackStoryController.instance.CBWinBG.SetActive(false);
			}
			yield return null;
	}
}

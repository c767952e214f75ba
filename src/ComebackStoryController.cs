using UnityEngine;

/// <summary>
/// The story list: cleared stages to replay (InfiniteScroll rows, see Item) and the opened side
/// stories (SideStoryItem rows under sideStoryArea).
/// </summary>
public class ComebackStoryController : MonoBehaviour {
	public static ComebackStoryController instance;
	public GameObject CBWinBG;
	public GameObject sideStoryArea;

	void Awake(){
		instance = this;
	}

	void Start(){
		UserData.instance.data.storyBadge = false;
		Main.instance.StoryBadge.SetActive(false);
		UserData.Save();

		foreach(SideStoryData sd in SideStoryData.Masters){
			if(UserData.instance.data.sideStoryOpen[sd.id - 1] != 1) continue;
			SideStoryItem item = UGUITools.LoadAndAddChild(sideStoryArea, "SideStoryItem").GetComponent<SideStoryItem>();
			item.sideStoryData = sd;
			item.descriptionLabel.text = StageData.MasterByID(sd.stage).name;
		}
	}

	public void onClickDestroy(){
		BottomButtonController.instance.OnClickBtn1(2);
		Destroy(gameObject);
	}
}

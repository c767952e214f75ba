using UnityEngine;

/// <summary>
/// A story list row: row index replays stage index + 1 once that stage is complete.
/// </summary>
public class Item : MonoBehaviour {
	public void UpdateItem(int index){
		int stage = index + 1;
		gameObject.name = "storyItem" + stage;
		ComebackStoryItem row = GetComponent<ComebackStoryItem>();
		row.stage = UserData.instance.data.stageComp[index] == 1 ? stage : -1;
		row.descriptionLabel.text = StageData.MasterByID(stage).name;
	}
}

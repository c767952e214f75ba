using UnityEngine;
using UnityEngine.UI;

public class ItemWinController : MonoBehaviour {
	public Text itemNumText;

	public void Setup(){
		if(UserData.instance.data.tutoProgress == 61){
			UserData.instance.data.tutoProgress = 70;
		}
		itemNumText.text = UserData.instance.data.itemNum.ToString();
	}

	/// <summary>
	/// With an item: uses it (all creatures are replaced) and closes; with none, nothing.
	/// </summary>
	public void OnClickUse(){
		UserData.StoredData data = UserData.instance.data;
		if(data.itemNum <= 0) return;
		data.itemNum--;
		if(data.tutoProgress == 71){
			data.tutoProgress = 72;
		}
		Main.instance.ItemUse();
		Destroy(gameObject);
	}

	public void OnClickClose(){
		Destroy(gameObject);
	}
}

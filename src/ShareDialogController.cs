/*
 * Dialog that, on Yes, starts a LineShare-mode screenshot with the current stage's share text,
 * adds one item and refreshes the exp area; No and After just close it.
 */
using UnityEngine;

public class ShareDialogController : MonoBehaviour {
	public UnityEngine.UI.Text messageText;
	public UnityEngine.UI.Text yesButtonText;
	private UserData userData;

	// Use this for initialization
	void Start () {
		userData = UserData.instance;
		gameObject.transform.SetAsLastSibling();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnClickYes(){
        Screenshot.instance.scrMode = (int)ScreenShotMode.LineShare;
        Screenshot.instance.shareText = StageData.MasterByID(UserData.instance.data.stage).shareText;
        Screenshot.instance.SSStart (false);
		// userData is set in Start, so Yes relies on Start having run first.
		userData.data.itemNum++;
		Main.instance.UpdateExpArea ();
		GameObject.Destroy (this.gameObject);
	}

	public void OnClickNo(){
		GameObject.Destroy (this.gameObject);
	}

	public void OnClickAfter(){
		GameObject.Destroy (this.gameObject);
	}
}

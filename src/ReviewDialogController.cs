/*
 * Asks the player to review the app; each button closes the dialog, and on destroy it opens the
 * share dialog at the centre of the UI root.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviewDialogController : MonoBehaviour {
	public Text messageText;
	public Text yesButtonText;
	public Text noButtonText;
	public Text afterButtonText;

	private UserData userData;

	// Use this for initialization
	void Start () {

		userData = UserData.instance;
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame so the dialog stays last among its siblings and draws above them.
		gameObject.transform.SetAsLastSibling();
		Debug.Log (Main.instance.TapEnableFlg);
	}
	
	public void OnClickYes () {
		UserData.instance.data.appReview = true;
		UserData.Save();

		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.mother&hl=ja");
		Destroy(gameObject);
	}

	public void OnClickNo()
	{
		// Sets the flag in memory without calling Save.
		userData.data.appReviewNeverShow = true;
		Destroy (gameObject);
	}

	public void OnClickAfter()
	{
		Destroy (gameObject);
	}
	
	void OnDestroy()
	{
		GameObject obj = UGUITools.LoadAndAddChild(Main.instance.uiroot, "ShareDialog");
		obj.transform.localPosition =Vector3.zero;
	}


}

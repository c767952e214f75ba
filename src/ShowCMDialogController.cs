/*
 * Dialog offering a video ad. Yes pauses the music and shows content from one of two ad services,
 * chosen by the movie data id. Both buttons then reset the reward count and send the friend away
 * before closing.
 */
using UnityEngine;

public class ShowCMDialogController : MonoBehaviour {
	public UnityEngine.UI.Text messageText;
	public UnityEngine.UI.Text yesButtonText;
	public UnityEngine.UI.Text noButtonText;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Running every frame, this keeps the dialog as the last sibling so it stays drawn on top.
		gameObject.transform.SetAsLastSibling();  
	}
	public void OnClickYes(){

        UnityEngine.Debug.Log("**************** ShowCMDialog OnClickYes****************");

        BGMManager.instance.gameObject.GetComponent<AudioSource>().Pause();
        
        // An id other than 0 or 1 shows no ad, but the rest of the method still runs.
        if(AdsController.instance.movieData.id==0){
            UnityEngine.Debug.Log("**************** Tapjoy****************");
            TapjoyIntegration.showContent();
        }else if(AdsController.instance.movieData.id==1){
            UnityEngine.Debug.Log("**************** AdStir****************");
            AdStirIntegration.instance.Show();
        }

        UnityEngine.Debug.Log("**************** SetNextMax---****************");
        UserData.SetNextMaxMovieRewardCount();
        Main.instance.friend.GetComponent<FriendAction>().ExitFriend();
        GameObject.Destroy (this.gameObject);
	}

	public void OnClickNo(){
        UserData.SetNextMaxMovieRewardCount();
		Main.instance.friend.GetComponent<FriendAction>().ExitFriend ();
		GameObject.Destroy (this.gameObject);
	}
}

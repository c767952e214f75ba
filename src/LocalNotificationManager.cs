/*
 * Keeps one object alive across scenes and reacts to the app's lifecycle. Start and resume call
 * ResetNotice, which logs and clears NotifyExist. Pausing or quitting calls ResetNotice and then
 * SetNotice, which hands a fixed test message, 5 and NOTICE_LABEL4 to SendNotice.
 */
using UnityEngine;

public class LocalNotificationManager : MonoBehaviour {
	
	private UserData userData;
	private const string NOTICE_LABEL1 = "comingfriend";
	private const string NOTICE_LABEL2 = "teaset";
	private const string NOTICE_LABEL3 = "maxlove";
	private const string NOTICE_LABEL4 = "facilitylove";
	private const string NOTICE_LABEL5 = "boost";
	private const string NOTICE_LABEL6 = "comback";
	
	private int labelSeq = 0;
	
	private bool NotifyExist;

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start () {
		userData = UserData.instance;
		ResetNotice();
	}
	void Update () {
	
	}
	
	//アプリ全体が終了した時の挙動
	void OnApplicationQuit() {
		ResetNotice();
		SetNotice();
	}
	
	//アプリのポーズ処理
	void OnApplicationPause(bool pause){
		if (pause) {
			ResetNotice();
			SetNotice();
		}else{
			Debug.Log("**********------------- Application OnResume ---------------*************");
			ResetNotice ();
		}
	}
	
	private void SetNotice(){
		SendNotice ("Test Message", 5, NOTICE_LABEL4, string.Empty);
	}
	
	/// <summary>
	/// Writes text, setsec and label to the log; no notice is scheduled here.
	/// </summary>
	private void SendNotice(string text, int setsec, string label, string soundName){
		Debug.Log("SendNotice " + text + ", " + setsec + ", " + label);
	}
	
	void ResetNotice(){
		Debug.Log ("Reset Notification");
		NotifyExist = false;
	}
}

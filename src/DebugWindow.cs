/*
 * Debug panel with an FPS readout and cheat buttons. Its handlers edit UserData.instance.data
 * directly and ask Main to refresh the exp display or check exp. JumpStage writes a chosen stage's
 * start state, saves and reloads Main. Update counts frames per second and keeps the average,
 * minimum and maximum, and OnGUI draws the last FPS and the average.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DebugWindow : MonoBehaviour {

	private int fps = 0;
	private int lastFps = 0;
	private int checksec = 0;
	private int avg = 0;
	private int sum = 0;
	private int max = 0;
	private int min = 0;
	private int score = 0;
	private	float lastCheck = 0f;
	
	private UserData userData;
	
	public GameObject menuObj;
	
	public static DebugWindow instance;

	private int stage = 1;
	public Text StageLabel;

	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start () {
		userData = UserData.instance;
		lastCheck = 0;
	}

	public void ResetButtonOnClick(){
		UserData.ResetData ();
		AssetBundleController.instance.UnloadAll ();
		Caching.CleanCache ();
		ParseController.instance.deleteData ();
	}

	private	bool dispFlg;
	public void MenuOnClick(){
		dispFlg = !dispFlg;
		menuObj.SetActive(dispFlg);
	}
	
	public void BeforeClearButton(){
		// Leaves exp one below the current stage's clearpoint.
		userData.data.currentExp = StageData.MasterByID (userData.data.stage).clearpoint - 1;
		Main.instance.UpdateExpArea ();
		Main.instance.CheckExp ();
	}

	public void ItemButtonOnClick(){
		userData.data.itemNum++;
		Main.instance.UpdateExpArea ();
	}

	public void upbuttonOnClick(){
		userData.data.currentExp++;
		Main.instance.UpdateExpArea ();
		Main.instance.CheckExp ();
	}

	public void StageChange(int val){
		// 0 steps up and any other value steps down, with no limit either way.
		if (val == 0) {
			stage++;
		} else {
			stage--;
		}
		StageLabel.text = stage.ToString ();
	}
	
	public void JumpStage(){
		AssetBundleController.instance.UnloadAll ();
		userData.data.stage = stage;
		// Stage 1 starts at scene 1 with its story pending; later stages set tutoProgress to 999,
		// start at scene 2 and count the story as complete.
		if (userData.data.stage == 1) {
			userData.data.scene = 1;
			userData.data.currentExp = 0;
			userData.data.textManageProgress = TextManageData.GetByStageAndScene(stage, 1)[0].id;
			userData.data.storyComplete = false;
			userData.data.stageInitFlg = false;
		} else {
			userData.data.tutoProgress = 999;
			userData.data.scene = 2;
			userData.data.currentExp = 0;
			userData.data.textManageProgress = TextManageData.GetByStageAndScene(stage, 2)[0].id;
			userData.data.storyComplete = true;
			userData.data.stageInitFlg = false;
		}
		UserData.Save ();
		Application.LoadLevel ("Main");
	}

	public int tutoProgress = 0;
	void Update () {
		fps++;
		lastCheck += Time.deltaTime;
		if(lastCheck >= 1f){
			// Subtracting one keeps the overshoot, so 1.02 seconds leaves 0.02 toward the next
			// sample.
			lastCheck--;
			lastFps = fps;
			fps = 0;
			if(checksec > 0){
				sum += lastFps;
				checksec++;
				avg = Mathf.RoundToInt((float)sum/(float)checksec);
				max = Mathf.Max(lastFps, max);
				min = Mathf.Min(lastFps, min);
				// score is taken once, at the 61st sample, and kept while nonzero.
				if(checksec > 60 && score == 0){
					score = sum;
				}
			}else{
				checksec++;
				avg = lastFps;
				max = lastFps;
				min = lastFps;
			}
		}
		tutoProgress = userData.data.tutoProgress;
	}
	
	void OnGUI() {
		GUI.skin.label.fontSize = Mathf.CeilToInt (Screen.height * 0.02f);
		GUI.skin.button.fontSize = Mathf.CeilToInt (Screen.height * 0.02f);
		GUILayout.BeginArea(new Rect(0f, 0f, Screen.width, 40));
		GUI.color = new Color(0f, 0f, 1f);
		GUILayout.Label ("FPS: "+lastFps+", Avg: "+avg);
		GUILayout.EndArea();
	}
}

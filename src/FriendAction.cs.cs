/*
 * Drives a sprite companion character: frame swaps for standing, walking and eating, tweened
 * walks, and a tap that opens a dialog. MovieAdsAction plays a timed walk-and-rest script.
 * ExitFriend cuts that script short by clearing continueFlg, which the script checks after each
 * wait. tapFlg blocks new taps while either one runs. Setup must run first, because it fills
 * sprites and sets setupFlg.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendAction : MonoBehaviour {
	public SpriteRenderer mainSprite;
	public Sprite[] sprites;
	
	/// <summary>
	/// 1 while the WalkProc loop runs and 0 after Stand; WalkProc polls it to know when to stop.
	/// </summary>
	private int actionId;
	
	public bool tapFlg=false;
	
	//ランダム移動用
	private float randomWalkStartTime;
	private float randomWalkTime;
	private bool randomWalking;
	
	private bool continueFlg=false;
	private bool setupFlg=false;
	
	void Start () {
		// With this threshold, the random walk in Update starts only after randomWalkTime has
		// built up more than 99999 seconds.
		randomWalkStartTime=99999.0f;	
	}
	
	public void Setup(){
		int charId=ChibiCharData.GetCharIDByStageAndTarget(UserData.instance.data.stage,1);
		mainSprite=GetComponent<SpriteRenderer>();
		
		List<Sprite> spriteList=new List<Sprite>();
		// Loads frames friend_<charId>_0 to _4. Frame 0 is standing, 1 and 2 are the walk cycle,
		// 3 is the left-facing stand used when movieRewardChar is 2, and 4 is eating.
		for(int i=0;i<5;i++){
			var sp=Resources.Load<Sprite>("friend_"+charId+"_"+i);
			spriteList.Add(sp);
		}
		sprites=spriteList.ToArray();
		
		Stand();
		setupFlg=true;
	}
	
	public System.Collections.IEnumerator MovieAdsAction(){
		// continueFlg stops two scripts from running at once; it is cleared when the script ends
		// or by ExitFriendCo.
		if(continueFlg)yield break;
		iTween.Stop(this.gameObject);
		continueFlg=true;
		Right();
		Walk();	
		
		iTween.MoveTo(
			this.gameObject,
			iTween.Hash(
				"x",1.7f,
				"time",6.5f,
				"islocal",true,
				"easetype",iTween.EaseType.linear
			)
		);
		// Each wait matches its tween's time, so the stand pose begins when the move ends. The
		// whole script lasts 77 seconds and ends at local x -5.
		yield return new WaitForSeconds(6.5f);
		// This check follows every wait, so once ExitFriendCo clears continueFlg the script stops
		// at its next step.
		if(!continueFlg)yield break;
		Stand();
		yield return new WaitForSeconds(20.0f);
		if(!continueFlg)yield break;
		Left();
		Walk();
		iTween.MoveTo(
			this.gameObject,
			iTween.Hash(
				"x",-1.5f,
				"time",2.5f,
				"islocal",true,
				"easetype",iTween.EaseType.linear
			)
		);
		yield return new WaitForSeconds(2.5f);
		if(!continueFlg)yield break;
		Stand();
		yield return new WaitForSeconds(10.0f);
		if(!continueFlg)yield break;
		Right();
		Walk();
		iTween.MoveTo(
			this.gameObject,
			iTween.Hash(
				"x",1.0f,
				"time",5.0f,
				"islocal",true,
				"easetype",iTween.EaseType.linear
			)
		);
		yield return new WaitForSeconds(5.0f);
		if(!continueFlg)yield break;
		Stand();
		yield return new WaitForSeconds(10.0f);
		if(!continueFlg)yield break;
		Left();
		Walk();
		iTween.MoveTo(
			this.gameObject,
			iTween.Hash(
				"x",-1.5f,
				"time",10.0f,
				"islocal",true,
				"easetype",iTween.EaseType.linear
			)
		);
		yield return new WaitForSeconds(10.0f);
		if(!continueFlg)yield break;
		Stand();
		yield return new WaitForSeconds(10.0f);
		if(!continueFlg)yield break;
		Left();
		Walk();
		iTween.MoveTo(
			this.gameObject,
			iTween.Hash(
				"x",-5.0f,
				"time",3.0f,
				"islocal",true,
				"easetype",iTween.EaseType.linear
			)
		);
		yield return new WaitForSeconds(3.0f);
		
		continueFlg=false;
		tapFlg=false;
		yield return 0;
	}
	
	
	public void ExitFriend(){
		StartCoroutine(ExitFriendCo());
	}
	
	public System.Collections.IEnumerator ExitFriendCo(){
		iTween.Stop(this.gameObject);
		continueFlg=false;
		tapFlg=true;
		Left();
		Walk();
		iTween.MoveTo(
			this.gameObject,
			iTween.Hash(
				"x",-5.0f,
				"time",1.0f,
				"islocal",true,
				"easetype",iTween.EaseType.linear
			)
		);
		Debug.Log("aaaaaaaaaaaaaaaaaaa");
		// A little longer than the 1-second tween, so the move finishes before the character turns
		// and stands.
		yield return new WaitForSeconds(1.2f);
		Debug.Log("bbbbbbbbbbbbbbbbbbbbb");
		Right();
		Stand();
		tapFlg=false;
	}
	
	
	public void updateRandomWalkTime(){
	}
	public void Stand(bool startFlg=false){
		// While movieRewardChar is 2, the resting pose faces left with frame 3; passing startFlg
		// forces plain frame 0.
		if(UserData.instance.data.movieRewardChar==2 && !startFlg){
			Left();
			mainSprite.sprite=sprites[3];
		}else{
			mainSprite.sprite=sprites[0];
		}
		actionId = 0;
	}
	public void Walk(){
		StartCoroutine(WalkProc());
	}
	public void Left(){
		transform.rotation=Quaternion.Euler(new Vector3(0,0,0));
	}
	
	public void Right(){
		transform.rotation=Quaternion.Euler(new Vector3(0,180,0));
	}
	
	private System.Collections.IEnumerator WalkProc() {
		// Only one walk loop may run, so a second Walk call while walking does nothing; Stand ends
		// the loop by resetting actionId.
		if(actionId == 1)yield break;
		actionId = 1;
		while (actionId == 1) {
			mainSprite.sprite = sprites[2];
			yield return new WaitForSeconds(0.25f);
			yield return 0;
			// Skips the frame change if Stand ran during the wait, so the standing sprite is not
			// overwritten.
			if(actionId == 1){
				mainSprite.sprite = sprites[1];
			}
			yield return new WaitForSeconds(0.25f);
		}
		yield return 0;
	}
	
	public void BeforeEat() {
		StartCoroutine(BeforeEatProc());
	}
	private System.Collections.IEnumerator BeforeEatProc() {
		mainSprite.sprite = sprites[0];
		yield return 0;
	}
	public void Eating() {
		mainSprite.sprite = sprites[4];
	}
	
	void Update () {
		if(!setupFlg)return;
		//ランダムで移動
		randomWalkTime+=Time.deltaTime;
		if(randomWalkTime>randomWalkStartTime && !randomWalking){
			randomWalking=true;
			StartCoroutine(RandomWalkProc());
		}
		
		if(Input.GetMouseButtonDown(0)){
			var pointedPos=(Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Converts the click to world space and takes the 2D collider under it; only a hit on
			// this object triggers OnClick.
			Collider2D pointedCollider=Physics2D.OverlapPoint(pointedPos);
			if(GetComponent<Collider2D>()!=null && pointedCollider!=null){
				GameObject pointedGameObject=pointedCollider.transform.gameObject;
				if(pointedGameObject==this.gameObject){
					OnClick();
				}
			}
		}
		
	}
	
	private void OnClick(){
		// A tap counts only after tutorial progress 999, when taps are enabled, when
		// movieRewardChar is 2, when no tap is pending, and when no window-tagged object exists.
		if(UserData.instance.data.tutoProgress!=999)return;
		
		if(!Main.instance.TapEnableFlg)return;
		if(UserData.instance.data.movieRewardChar!=2 || tapFlg){
			return;
		}
		if(GameObject.FindGameObjectsWithTag("window").Length>0)return;
		// Stays set until MovieAdsAction or ExitFriendCo clears it, so the dialog opens once per
		// cycle.
		tapFlg=true;
		mainSprite.sprite=sprites[1];
		Debug.Log("FriendFriendFriendFriendFriend");
		var go=UGUITools.LoadAndAddChild(Main.instance.uiroot,"ShowCMDialog");
		go.transform.localPosition=Vector3.zero;
		
	}
	
	private System.Collections.IEnumerator RandomWalkProc(){
		float currentX=this.transform.localPosition.x;
		float currentY=this.transform.localPosition.y;
		bool moving=false;
		float targetX;
		// Each axis, with even odds (Random.Range(0,2) gives 0 or 1), moves to the opposite side
		// of zero. Example: at x 1.2 the target lies in -2 to -0.5 and the character faces left;
		// at speed 0.7, a move to -1.0 takes about 3.1 seconds.
		if(Random.Range(0,2)==0){
			//横にあるきます
			if(currentX>0){
			//left
				targetX=Random.Range(-2.0f,-0.5f);
				Left();
			}else{
			//right
				targetX=Random.Range(0.5f,2.0f);
				Right();
			}
			moving=true;
		}else{
			targetX=currentX;
		}
		float targetY;
		if(Random.Range(0,2)==0){
			if(currentY>0){
				targetY=Random.Range(-1.65f,-0.5f);
			}else{
				targetY=Random.Range(0.5f,1.65f);
			}
moving=true;
		}else{
			targetY=currentY;
		}
		if(moving)Walk();
		iTween.MoveTo(
			this.gameObject,
			iTween.Hash(
				"x",targetX,
				"y",targetY,
				"speed",0.7,
				"oncomplete","RandomWalkCompleteHandler",
				"easetype",iTween.EaseType.linear
			)
		);
		yield return 0;
	}
    private void RandomWalkCompleteHandler()
    {
        //Stop walking.
        Stand();
		// Clearing this lets Update start the next random walk once the timer condition holds.
		randomWalking=false;
		updateRandomWalkTime();
	}
}

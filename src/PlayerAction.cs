/*
 * Animates the player character by swapping among five sprites loaded in Setup, and moves it
 * around on its own with iTween. Update counts time and, once randomWalkStartTime is passed,
 * starts RandomWalkProc. When the move finishes, RandomWalkCompleteHandler stands the character up
 * and picks a new delay. actionId lets the walk loop stop when another action takes over, and once
 * Eating sets standCancelFlg, Stand and Walk no longer replace the eating sprite.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerAction : MonoBehaviour {
	public SpriteRenderer mainSprite;

	public Sprite[] sprites; //1:standing, walk1, walk2, beforeEat, eating
	public Image serifObj; //セリフオブジェクト
	public Text serifText; //セリフテキスト

	public bool dispSerif = false;
	private bool tapFlg = false;
	private int actionId = 0; //テクスチャアクションコード(0:立ち, 1:移動, 2:食べ物渡される直前, 3:見せつけるやつ, 4:ごはん食べ中
	public bool standCancelFlg = false;
	private float randomWalkStartTime; //ランダムで動き出す時間(秒)
	private float randomWalkTime; //ランダムで動き出すまでの経過時間(秒)
	private bool randomWalking = false;


	// Use this for initialization
	void Start () {
		// A delay of 99999 s keeps random walking off until updateRandomWalkTime sets a real
		// delay.
		randomWalkStartTime = 99999f;
	}

	//リソースのことも遅延ロードさせます
	public void Setup(){
		// For charID 3, for example, this loads player_3_0 through player_3_4, and a missing
		// resource leaves a null entry in that slot.
		int charID = ChibiCharData.GetCharIDByStageAndTarget (UserData.instance.data.stage, 0);
		mainSprite = GetComponent<SpriteRenderer> (); //初期は立ち絵
		Debug.Log ("player_" + charID);

		List<Sprite> spriteList = new List<Sprite>();
		for (int i=0; i<5; i++) {
			var sp = Resources.Load<Sprite> ("player_" + charID + "_" + i);
			spriteList.Add (sp);		
		}
		sprites = spriteList.ToArray();	
		Stand ();
	}

	//ランダムウォーキングのタイマーを再設定する
	//RandomWalkCompleteHandler()からcallされる
	public void updateRandomWalkTime() {
		// The timers are left unchanged until tutoProgress exceeds 40.
		if (UserData.instance.data.tutoProgress <= 40) return;
		randomWalkTime = 0;
		// The float overload of Random.Range gives a delay anywhere from 4 to 6 seconds.
		randomWalkStartTime = Random.Range (4.0f, 6.0f); //4秒〜6秒で
		randomWalking = false;
	}

	public void ShowSerif(string msg) {
		serifText.text = msg;
		serifObj.gameObject.SetActive (true);
	}
	public void HideSerif() {
		serifObj.gameObject.SetActive (false);
	}

	public void Stand() {
		if (standCancelFlg) return;
		mainSprite.sprite = sprites [0];
		actionId = 0;
	}
	public void Walk() {
		// Like Stand, Walk leaves the eating sprite while standCancelFlg is set.
		if (standCancelFlg) return;
		actionId = 1;
		StartCoroutine (WalkProc ());
	}

	public void Left(){
		transform.rotation = Quaternion.Euler(new Vector3(0 , 0 , 0 )) ;
	}
	public void Right() {
		transform.rotation = Quaternion.Euler(new Vector3(0 , 180 , 0 )) ;
	}

	/**
	 * アクションproc
	 * 無限ループです
	 * ループ中に別のアクションが設定された場合はループを抜けます
	 */
	private IEnumerator WalkProc() {
		while (actionId == 1) {
			mainSprite.sprite = sprites [1]; //walk1
			yield return new WaitForSeconds (0.25f);
			yield return null;
			// Checked again after the first wait so that an action set mid-cycle is not
			// overwritten with the walk2 sprite.
			if (actionId == 1) mainSprite.sprite = sprites [2]; //walk2
			yield return new WaitForSeconds (0.25f);
		}
		yield return null;
	}

	public void BeforeEat() {
		actionId = 2;
		StartCoroutine (BeforeEatProc ());
	}
	private IEnumerator BeforeEatProc() {
		mainSprite.sprite = sprites [3]; //beforeEat
		yield return null;
	}

	//食事中に遷移させる
	public void Eating() {
		standCancelFlg = true;
		actionId = 4;
		mainSprite.sprite = sprites [4]; //eating
	}
		
	// Update is called once per frame
	void Update () {
		//ランダムウォーキング
		randomWalkTime += Time.deltaTime;
		if (randomWalkTime > randomWalkStartTime && randomWalking == false) {
			randomWalking = true;
			StartCoroutine (RandomWalkProc ());
		}
	}

	//ランダムウォーキング
	private IEnumerator RandomWalkProc() {
		float currentX = this.transform.localPosition.x;
		float currentY = this.transform.localPosition.y;
		bool moving = false;

		//x方向どっちかに動くか動かないか
		var motion = Random.Range (0, 2);
		//動く
		float targetX;
		// motion comes from the int overload of Random.Range, so it is 0 or 1, and each axis moves
		// with even odds.
		if (motion == 0) {
			// The target crosses to the other side of 0 from the current x: at x 1.2 it lies
			// between -2.0 and -0.5 and the sprite faces left.
			if (currentX > 0) {
				//左へ
				targetX = Random.Range (-2.0f, -0.5f);
				Left ();
			} else {
				//右へ
				targetX = Random.Range (0.5f, 2.0f);
				Right ();
			}
			moving = true;
		} else {
			//動かない
			targetX = currentX;
		}

		//y方向どっちかに動くか動かないか
		motion = Random.Range (0, 2);
		//動く
		float targetY;
		if (motion == 0) {
			if (currentY > 0) {
				//下へ
				targetY = Random.Range (-1.65f, -0.5f);
			} else {
				//上へ
				targetY = Random.Range (0.5f, 1.65f);
			}
			moving = true;
		} else {
			//動かない
			targetY = currentY;
		}

		// The walk animation plays only when at least one axis has a new target.
		if (moving) {
			Walk ();
		}

		// iTween calls RandomWalkCompleteHandler by name on this object when the linear move at
		// speed 0.7 ends.
		iTween.MoveTo (this.gameObject, iTween.Hash ("x", targetX, "y", targetY, "speed",
			0.7, "oncomplete", "RandomWalkCompleteHandler", "easetype", iTween.EaseType.linear));

		yield return null;
	}
	private void RandomWalkCompleteHandler() {
		Stand ();
		randomWalking = false;
		updateRandomWalkTime ();
	}
}

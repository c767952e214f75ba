/*
 * Shows a full-size character portrait on a UI Image, swaps its face sprite, and tweens its local
 * position, scale or shake. Sprites load from resources named full_char_<charId>_<faceId>, so
 * setChar must set charId before ChangeFace is called.
 */
using UnityEngine;
using System.Collections;
public class FullCharactor : MonoBehaviour {
	public int charId;
	public int targetId;
	public int stage;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void setChar(int paramStage,int id,int target,float startx){//キャラをセットし、表示
		charId=id;
		targetId=target;
		stage=paramStage;
		GetComponent<UnityEngine.UI.Image>().sprite=Resources.Load<Sprite>("full_char_"+charId+"_0");
		// The portrait starts at local y -9 with the given x; Move and Remove tween only x, so y
		// stays at -9.
		transform.localPosition=new Vector3(startx,-9,0);
	}
	
	public void ChangeFace(int paramStage,int faceId){//表情を差し替える
		stage=paramStage;
		Debug.Log("CharId:"+charId+"   faceId:"+faceId);
		GetComponent<UnityEngine.UI.Image>().sprite=Resources.Load<Sprite>("full_char_"+charId+"_"+faceId);
	}
	
	public void Scale(float endX,float t){//指定サイズまで拡大
		StartCoroutine(scaleAction(endX,t));
	}
	
	IEnumerator scaleAction(float endx,float time){
		// Scales x and y to the same value; for example, Scale(2, 0.5) doubles a unit-scale image
		// over half a second.
		iTween.ScaleTo(this.gameObject,
		iTween.Hash(
			"x",endx,
			"y",endx,
			"time",time,
			"easetype",iTween.EaseType.linear,
			"islocal",true
		));
		yield return new WaitForSeconds(time);
	}
	
	
	public void Move(float endX,float t){//指定位置まで移動
		StartCoroutine(moveAction(endX,t,false));
	}
	
	IEnumerator moveAction(float endx,float time,bool destroyFlg){
		iTween.MoveTo(
			this.gameObject,
			iTween.Hash(
				"x",endx,
				"time",time,
				"easetype",iTween.EaseType.linear,
				"islocal",true
			)
		);
		yield return new WaitForSeconds(time);
		if(destroyFlg){
		}
	}

	public void Shake(float time){//揺らす
		StartCoroutine(ShakeAction(time));
	}
	
	IEnumerator ShakeAction(float time){
		// Shakes the portrait by up to 20 units on each axis for the given duration.
		iTween.ShakePosition(this.gameObject,
			iTween.Hash(
				"x",20f,
				"y",20f,
				"time",time
		));
		yield return new WaitForSeconds(time);
	}
	
	
	public void Remove(float endX,float t){//指定位置まで移動
		StartCoroutine(moveAction(endX,t,true));
	}
	
	
	
	// Update is called once per frame
	void Update () {
	}
}

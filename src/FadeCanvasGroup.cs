/*
 * Tweens this object's CanvasGroup alpha from from to to over tweenDuration through
 * iTween.ValueTo, which calls OnColorUpdated by name with each value. The three-argument Fade
 * overwrites the fields first, so a later plain Fade repeats that tween.
 */
using UnityEngine;
using System.Collections;
//uGUIのCanvasGroupコンポーネントにフェードイン/アウトのセットアップとコントロールを追加するクラス。
public class FadeCanvasGroup : MonoBehaviour {

	public float from;//始めの不透明度
	public float to;//最終的な不透明度
	public bool autoStart = false;//スタートと共に自動的にフェードアウトするかどうかのフラグ

	public float tweenDuration = 1f;

	// Use this for initialization
	void Start () {
		if (autoStart)
						Fade ();
	}
	
	public void Fade() {
		Hashtable args = new Hashtable();
		args.Add("from", from);
		args.Add("to", to);
		args.Add("time", tweenDuration);
		args.Add("onupdate", "OnColorUpdated");
		iTween.ValueTo(this.gameObject, args);
	}

	public void Fade(float paramFrom, float paramTo, float paramDuration) {

		from = paramFrom;
		to = paramTo;
		tweenDuration = paramDuration;
		Fade();
	}
	private void OnColorUpdated(float a) {
		GetComponent<CanvasGroup>().alpha = a;
	}
		
}

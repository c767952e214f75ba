/*
 * Tweens only the alpha of this object's Image, keeping its RGB, through iTween.ValueTo calling
 * OnColorUpdated by name. ComebackStoryItem calls Fade(0, 1, 0.5f) to darken its front overlay;
 * that form stores its arguments, so a later plain Fade reuses them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

//uGUIのImageコンポーネントにフェードイン/アウトのセットアップとコントロールを追加するクラス。
public class FadeUIImage : MonoBehaviour {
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
		Color col = GetComponent<Image>().color;
		GetComponent<Image>().color = new Color(col.r, col.g, col.b, a);
	}

}

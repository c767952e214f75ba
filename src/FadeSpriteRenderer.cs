/*
 * Tweens only the alpha of this object's SpriteRenderer, keeping its RGB, from from to to over
 * tweenDuration via iTween.ValueTo and OnColorUpdated. Nothing starts on its own; a tween runs
 * only when Fade is called.
 */
using UnityEngine;
using System.Collections;

public class FadeSpriteRenderer : MonoBehaviour {

	public float from;
	public float to;

	public float tweenDuration = 1f;

	// Use this for initialization
	void Start () {
	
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
		Color col = GetComponent<SpriteRenderer>().color;
		GetComponent<SpriteRenderer>().color = new Color(col.r, col.g, col.b, a);
	}
}

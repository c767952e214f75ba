/*
 * Loads scene Target after LoadTime, on a UI or collider click, or on any left click, each behind
 * its own flag. _LoadScene ignores every request until AllowTime seconds pass, and lets requests
 * through at once if AllowTime is 0 or less.
 */
using UnityEngine;
using System.Collections;

public class LoadScene : MonoBehaviour {
	
	public string Target;
	
	public bool OnClickLoad;
	public bool OnScreenClickLoad;
	
	public bool OnTimeLoad;
	public float LoadTime;
	
	public float AllowTime;
	
	float timer = 0f;
	
	bool allowed = false;
	
	// Use this for initialization
	void Start () {
		
		if (AllowTime <= 0f) {
			allowed = true;
		} else {
			StartCoroutine (AllowWait ());
		}
		
		if (OnTimeLoad) {
			StartCoroutine(OnTimer());
		}
	}
	
	IEnumerator OnTimer () {
		
		yield return new WaitForSeconds (LoadTime);
		// The timer fires once; with LoadTime 1 and AllowTime 2, it lands before allowed is set
		// and loads nothing.
		_LoadScene ();
	}
	
	IEnumerator AllowWait () {
		
		yield return new WaitForSeconds (AllowTime);
		allowed = true;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Input.GetMouseButtonDown(0) && OnScreenClickLoad) {
			_LoadScene ();
		}
	}
	
	void OnClick() {
		
		if (OnClickLoad) {
			_LoadScene ();
		}
	}
	
	void OnMouseUpAsButton() {
		
		if (OnClickLoad) {
			_LoadScene ();
		}
	}
	
	void _LoadScene() {
		
		if (allowed) {
			Application.LoadLevel(Target);
		}
	}
}

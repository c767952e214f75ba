using UnityEngine;

/// <summary>
/// Plays clip on click at most once per two seconds.
/// </summary>
public class OnClickSound : MonoBehaviour {
	public AudioClip clip;
	// Use this for initialization
	private float next;
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		next -= Time.deltaTime;
	}
	
	void OnMouseUpAsButton(){
		OnClick();
	}
	
	void OnClick () {
		if (next > 0) {
			return;
		}
		AudioSource.PlayClipAtPoint(clip, Vector3.zero);
		// The cooldown counts down in Update, so clicks in the next two seconds make no sound.
		next = 2f;
	}
}

/*
 * Hides target at start and shows it once StartAt seconds pass, then destroys this component's own
 * object once EndAt seconds pass.
 */
using UnityEngine;

public class ActiveByTimer : MonoBehaviour {
	public float StartAt;
	public float EndAt;
	public GameObject target;

	private bool started;

	private void Start(){
		target.SetActive (false);
	}
	private void Update () {
		StartAt -= Time.deltaTime;
		// EndAt counts from the first frame, not from when target appears.
		EndAt -= Time.deltaTime;
		if(!started && StartAt <= 0f){
			target.SetActive(true);
			started = true;
		}
		if(started && EndAt <= 0f){
			Destroy(gameObject);
		}
	}
}

/*
 * Starts the Update01sec coroutine once, when the component starts.
 */
using UnityEngine;

public partial class ActiveBySpan : MonoBehaviour {
	public GameObject target;
	public Vector2[] list;
	private bool last;
	private void Start(){
		StartCoroutine(Update01sec());
	}
}

using UnityEngine;

/// <summary>
/// Destroys this object time seconds after Start.
/// </summary>
public class DestroyByTime : MonoBehaviour {
	public float time;

	// Use this for initialization
	void Start () {
		Destroy(gameObject, time);
	}
}

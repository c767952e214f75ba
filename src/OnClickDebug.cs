using UnityEngine;

/// <summary>
/// Behaviour with no logic.
/// </summary>
public class OnClickDebug : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

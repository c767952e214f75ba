/*
 * Blinks targetObj without end, half a second active then half a second inactive, starting in
 * Start.
 */
using UnityEngine;
using System.Collections;

public class PursuitController : MonoBehaviour {

    public GameObject targetObj;

	// Use this for initialization
	void Start () {
        StartCoroutine( Blinking()) ;
	}

    private IEnumerator Blinking()
    {
        while (true)
        {
            targetObj.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            targetObj.SetActive(false);
            yield return new WaitForSeconds(0.5f);

            // Waits one extra frame, so each cycle lasts slightly over one second.
            yield return null;
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}

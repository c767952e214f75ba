using UnityEngine;

public class ZOrder2D : MonoBehaviour {

    public float offset;

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {

        // Lower sprites draw in front. With offset 0, y = 2 gives 800 and y = -1 gives 1100. The
        // int cast truncates toward zero.
        GetComponent<SpriteRenderer>().sortingOrder = 
            (int)((transform.position.y+offset)*-1f*100f) + 1000;

    }
}

/*
 * Scrolls the view to the left without end, at 150 local units per second starting from x 0; Show
 * only logs param1.
 */
using UnityEngine;

public class HeadLabel : MonoBehaviour, StoryPopAddIn {

    public string param1 { get; set; }
    public string param2 { get; set; }
    public string param3 { get; set; }
    private float x;

    public GameObject view;

    // Use this for initialization
    void Start () {
	}

    public void Show()
    {
        Debug.Log("HeadLabel.Show()");

        Debug.Log(param1);

        
    }

    // Update is called once per frame
    void Update () {

        // Only x is driven here; the view keeps its current y.
        x -= 150f * Time.deltaTime;
        view.transform.localPosition = new Vector3(x, view.transform.localPosition.y, 0);
    }
}

/*
 * Controls one message entry. It can dim its image, take a sprite and a colour, report its image
 * height once layout gives one, and step downward when asked, removing itself once it is low
 * enough.
 */
using UnityEngine;
using System.Collections;

public class SPMsgController : MonoBehaviour {

	public UnityEngine.UI.Text msgTextObj;
	public GameObject imgObj;
	public float height;
	private bool grayFlg;
	// Use this for initialization
	void Start () {
      
    }

    public void SetGray()
    {
        // grayFlg limits dimming to one time; without it, each call would divide the colour by 3
        // again. The new Color gets an alpha of 1.
        if (!grayFlg)
        {
            grayFlg = true;
            var c = imgObj.GetComponent<UnityEngine.UI.Image>().color;
            imgObj.GetComponent<UnityEngine.UI.Image>().color = new Color(c.r / 3.0f, c.g / 3.0f, c.b / 3.0f);
        }
    }

        public void scroll(float val)
    {
        // Example: at y -500 with val 100 it moves to -625, and on the next call, now below -608,
        // it destroys itself.
        if(gameObject.transform.localPosition.y < -608f)
        {
            Destroy(gameObject);
            return;
        }
        iTween.MoveTo(gameObject, iTween.Hash(
				"y", gameObject.transform.localPosition.y - (val + 25f),
                "time", 0.15f,
				"easetype", iTween.EaseType.linear,
				"islocal", true));
    }

	public void SetImage(string imageName,Color c){
		imgObj.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(imageName);
		imgObj.GetComponent<UnityEngine.UI.Image>().color = c;
	}

	public IEnumerator LoadHeight(){
		while(true){
			// The loop keeps polling every 0.05 seconds while the height is zero or negative.
			height = imgObj.GetComponent<RectTransform>().sizeDelta.y;
			if(height > 0){
				break;
			}
			yield return new WaitForSeconds(0.05f);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}

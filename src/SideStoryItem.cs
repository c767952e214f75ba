/*
 * List entry for a side story: a tap opens a SideStoryWin under the UI root, hands it the data and
 * starts its scroll.
 */
using UnityEngine;
using System.Collections;

public class SideStoryItem : MonoBehaviour {
    public SideStoryData sideStoryData;
    public UnityEngine.UI.Text descriptionLabel;
    public bool tapDisableFlg;
    private int manageCount;
	// Use this for initialization
	void Start () {
        tapDisableFlg = false;
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void OnClick()
    {
        // tapDisableFlg blocks new windows while one is open; the window's onComplete callback
        // clears it.
        if(tapDisableFlg)
        {
            return;
        }
        // With no data, the tap is ignored and the flag stays unchanged.
        if(sideStoryData == null)
        {
            return;
        }
        tapDisableFlg = true;
        GameObject obj = UGUITools.LoadAndAddChild(Main.instance.uiroot, "SideStoryWin");
        obj.transform.localPosition = Vector3.zero;
        obj.GetComponent<SideStoryWin>().onComplete += OnComplete;
        obj.GetComponent<SideStoryWin>().sideStoryData = sideStoryData;
        obj.GetComponent<SideStoryWin>().StartScroll();
    }

    void OnComplete()
    {
        tapDisableFlg = false;
    }

    private IEnumerator PlayStory()
    {
        yield return null;
    }
}

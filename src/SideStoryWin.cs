/*
 * Shows a side story as rolling text. StartScroll sets the text and starts a coroutine that fades
 * in, plays the story's music and scrolls the text up. At the end, or on close, it fades out,
 * restores the main story's music, calls onComplete and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class SideStoryWin : MonoBehaviour {
    public delegate void OnComplete();
    public event OnComplete onComplete;
    public GameObject scrollArea;
    public UnityEngine.UI.Text storyText;
    public SideStoryData sideStoryData;
	// Use this for initialization
	void Start () {
	}

    public void StartScroll()
    {
        storyText.text = sideStoryData.text;
        float textHeight = scrollArea.GetComponent<RectTransform>().sizeDelta.y;
        Debug.Log("textHeight:" + textHeight);
        StartCoroutine(Scroll());
    }

    private IEnumerator Scroll()
    {
        GetComponent<FadeCanvasGroup>().Fade(0, 1, 1f);
        BGMManager.instance.playBGM(sideStoryData.bgm);
        yield return new WaitForSeconds(1f);
        // The height is read again after the one-second wait. Example: a height of 1200 gives a
        // target y of 2000, reached at 95 units per second.
        float textHeight = scrollArea.GetComponent<RectTransform>().sizeDelta.y;
        iTween.MoveTo(scrollArea, iTween.Hash(
                "y", textHeight + 800,
                "speed", 95,
                "oncomplete", "OnCompleteHandler",
                "oncompletetarget", this.gameObject,
                "islocal", true,
                "easetype", iTween.EaseType.linear));
        yield return null;
    }

    void OnCompleteHandler()
    {
        OnClickClose();
    }

    public void OnClickClose()
    {
        StartCoroutine(EndCo());
    }

    private IEnumerator EndCo()
    {
        GetComponent<FadeCanvasGroup>().Fade(1, 0, 0.3f);
        yield return new WaitForSeconds(0.3f);
        BGMManager.instance.playBGM(TextManageData.MasterByID(UserData.instance.data.textManageProgress).bgm);
        onComplete();
        Destroy(this.gameObject);
        yield return null;
    }

	// Update is called once per frame
	void Update () {
	
	}
}

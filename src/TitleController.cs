/*
 * Shows a stage-specific title sprite (stage 2 loads "IF_title2" from Resources), waits six
 * seconds, then resets scene to 1 and currentExp to 0 and loads Story.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TitleController : MonoBehaviour {

    public Image TitleImage;

	// Use this for initialization
	void Start () {
        StartCoroutine(nextScene());
	}

    private IEnumerator nextScene()
    {
        TitleImage.sprite = Resources.Load<Sprite>("IF_title" + UserData.instance.data.stage);
        yield return new WaitForSeconds(6f);
        UserData.instance.data.scene = 1;
        UserData.instance.data.currentExp = 0;
        Application.LoadLevel("Story");
    }

	// Update is called once per frame
	void Update () {
	
	}
}

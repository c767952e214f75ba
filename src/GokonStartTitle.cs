/*
 * Shows a team title banner. Show picks a sprite and a team name from param1 and param2, then a
 * coroutine slides the image pieces into place and finally moves the whole banner to y 0. Start
 * parks the banner at local y -440, where that last slide begins.
 */
using UnityEngine;
using System.Collections;

public class GokonStartTitle : MonoBehaviour, StoryPopAddIn {

    public string param1 { get; set; }
    public string param2 { get; set; }
    public string param3 { get; set; }
    public int type;
    public UnityEngine.UI.Image TeamTypeImage;
    public UnityEngine.UI.Text TeamName;
    public GameObject HeadImage;

    // Use this for initialization
    void Start () {
        this.gameObject.transform.localPosition = new Vector3(0, -440, 0);
	}

    public void Show()
    {
        Debug.Log("HeadLabel.Show()");

        // Only the exact value "M" takes the men's branch; any other value, null included, uses
        // the lady sprite and shows param2 alone.
        if (param1 == "M")
        {
            // When a "Story" object exists, the stage from its StoryPopupController is used
            // instead of the saved stage, and that stage's name is put in front of param2.
            int stage = UserData.instance.data.stage;
            if(GameObject.Find("Story") != null)
            {
                stage = GameObject.Find("Story").GetComponent<StoryPopupController>().stage;
            }
            TeamTypeImage.sprite = Resources.Load<Sprite>("IF_team_man");
            TeamName.text = StageData.MasterByID(stage).name + param2;
        }
        else
        {

            TeamTypeImage.sprite = Resources.Load<Sprite>("IF_team_lady");
            TeamName.text = param2;
        }
        StartCoroutine(Anim());
    }

    private IEnumerator Anim()
    {
        iTween.MoveTo(TeamTypeImage.gameObject, iTween.Hash(
                "x", -273f,
                "time", 0.5f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(HeadImage, iTween.Hash(
     "x", 82f,
     "time", 0.5f,
     "islocal", true,
     "easetype", iTween.EaseType.easeOutQuad));
        // The 1.5-second wait lets the 0.5-second slides finish and stay in view for a second
        // before the banner moves.
        yield return new WaitForSeconds(1.5f);
        iTween.MoveTo(gameObject, iTween.Hash(
            "y", 0,
            "time", 0.5f,
            "islocal", true,
            "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.5f);
        yield return null;
    }

    // Update is called once per frame
    void Update () {
	}
}

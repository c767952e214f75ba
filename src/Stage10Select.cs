/*
 * Stage selection add-in. Show hides the story popup's fade and tap layers and brings the choices
 * to the front, and JumpStage moves the saved progress to the chosen stage and reloads the Main
 * scene.
 */
using UnityEngine;

public class Stage10Select : MonoBehaviour, StoryPopAddIn {
    public string param1 { get; set; }
    public string param2 { get; set; }
    public string param3 { get; set; }
    public GameObject[] selectObjs;

	// Use this for initialization
	void Start () {
	}

    public void Show()
    {
        StoryPopupController.instance.frontFade.SetActive(false);
        StoryPopupController.instance.frontTap.SetActive(false);
        foreach (GameObject obj in selectObjs)
        {
            obj.transform.SetAsLastSibling();
        }
    }

    // Update is called once per frame
    void Update () {
	}

    public void JumpStage(int stage)
    {
        // stageComp is indexed from 0 while stages count from 1, so leaving stage 3 marks
        // stageComp[2].
        UserData.instance.data.stageComp[UserData.instance.data.stage-1] = 1;
        UserData.instance.data.currentExp = 0;
        // Progress starts at the first entry for scene 1 of the new stage.
        UserData.instance.data.textManageProgress = TextManageData.GetByStageAndScene(stage,1)[0].id;
        UserData.instance.data.scene = 1;
        UserData.instance.data.storyComplete = false;
        UserData.instance.data.stage = stage;
        UserData.Save();
        AssetBundleController.instance.UnloadAll();
        Application.LoadLevel("Main");
    }
}

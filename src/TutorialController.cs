/*
 * Runs the tutorial as a state machine over the saved UserData tutoProgress, checked every frame
 * in Update. The value reaches trigger states (5, 10, 20 and so on to 90) outside this class,
 * TutorialWindow.OnClick setting 60 and 90; each matching block moves it on at once (5 to 6, 90 to
 * 999) so its setup runs a single time, then spawns message windows and pointer images. Progress
 * 999 means finished and makes this object destroy itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {

    public static TutorialController instance;

    private UserData userData;

    /// <summary>
    /// instance is set in Awake so other scripts can reach it before any Start runs; userData is
    /// only filled in Start, which precedes the first Update.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start () {
        userData = UserData.instance;
	}

    /// <summary>
    /// Holds the current message window, reused by states 20, 40, 60 and 70, so it must have been
    /// created by state 5 or 50 earlier in the same session.
    /// </summary>
    private GameObject tutoWinObj;
    /// <summary>
    /// pursuitTime counts seconds in states 6 and 21; firstMobPos keeps the enemy's local position
    /// so the second pointer uses the same anchor.
    /// </summary>
    private float pursuitTime = 0f;
    private Vector2 firstMobPos = Vector2.zero;
	
	// Update is called once per frame
	void Update () {

        // A player with any clear skips the tutorial; Destroy is deferred to the end of the frame,
        // so the remaining checks still run but none matches 999.
        if (userData.data.clearCount > 0)
        {
            UserData.instance.data.tutoProgress = 999;
        }

        if (userData.data.tutoProgress == 999)
        {
            Destroy(this.gameObject);
        }
        
        if (userData.data.tutoProgress == 5)
        {
            userData.data.tutoProgress = 6;

            tutoWinObj = UGUITools.LoadAndAddChild(Main.instance.uiroot, "TutoWindow");
            tutoWinObj.GetComponent<TutorialWindow>().Setup(TextData.MasterByID(2000).text, "bustup_char_0_0");
            tutoWinObj.transform.localPosition = new Vector3(0f, 355f, 0f);

            GameObject pursuitObj =  UGUITools.LoadAndAddChild(Main.instance.uiroot, "PursuitImage");

            // World position of tutoenemy to screen pixels, then to the pointer parent's local
            // space; the null camera fits a screen space overlay canvas. Example: local (100, -50)
            // puts this pointer at (-50, 50) and Pursuit2 later at (-80, 150).
            Vector2 screenPos = Camera.main.WorldToScreenPoint( GameObject.Find("tutoenemy").transform.position);
            RectTransformUtility.ScreenPointToLocalPointInRectangle ((RectTransform)pursuitObj.GetComponent<Image> ().rectTransform.parent, screenPos, null, out firstMobPos);

            pursuitObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -123));

            pursuitObj.transform.localPosition =new Vector3(firstMobPos.x - 150, firstMobPos.y + 100, 0f);
            pursuitTime = 0f;
        }

        // Also runs in the frame where state 5 switched to 6, since the checks are sequential.
        if (userData.data.tutoProgress == 6)
        {
            pursuitTime += Time.deltaTime;

            if (pursuitTime > 5)
            {
                // Pushing the timer far negative keeps Pursuit2 from spawning again: about 100004
                // seconds, over 27 hours, would be needed to pass 5.
                pursuitTime = -99999f;

                GameObject pursuitObj2 = UGUITools.LoadAndAddChild(Main.instance.uiroot, "Pursuit2");
                pursuitObj2.transform.localPosition = new Vector3(firstMobPos.x - 180, firstMobPos.y + 200, 0f);

            }

 
        }
        

        if (userData.data.tutoProgress == 10)
        {
            userData.data.tutoProgress = 11;
        }

        if (userData.data.tutoProgress == 20)
        {
            GameObjectHelper.DestroyByTag("finger");

            pursuitTime = 0f;

            userData.data.tutoProgress = 21;

            GameObject pursuitObj = UGUITools.LoadAndAddChild(Main.instance.uiroot, "PursuitImage");
            Vector2 screenPos = Camera.main.WorldToScreenPoint(GameObject.Find("tutoenemy").transform.position);
            RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)pursuitObj.GetComponent<Image>().rectTransform.parent, screenPos, null, out firstMobPos);

            pursuitObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -123));

            pursuitObj.transform.localPosition = new Vector3(firstMobPos.x - 150, firstMobPos.y + 100, 0f);
        
            // Reuses the window from state 5 for the next message.
            tutoWinObj.GetComponent<TutorialWindow>().Setup(TextData.MasterByID(2010).text, "bustup_char_0_0");
        }
        
        if (userData.data.tutoProgress == 21)
        {
            pursuitTime += Time.deltaTime;

            if (pursuitTime > 5)
            {
                pursuitTime = -99999f;
                GameObject pursuitObj2 = UGUITools.LoadAndAddChild(Main.instance.uiroot, "Pursuit2");
                pursuitObj2.transform.localPosition = new Vector3(firstMobPos.x - 180, firstMobPos.y + 200, 0f);
            }
        }
		
        if (userData.data.tutoProgress == 30)
        {
            userData.data.tutoProgress = 31;
            GameObjectHelper.DestroyByTag("finger");
        }

        if (userData.data.tutoProgress == 40)
        {
            userData.data.tutoProgress = 41;

            GameObjectHelper.DestroyByTag("finger");

            tutoWinObj.GetComponent<TutorialWindow>().Setup(TextData.MasterByID(2020).text, "bustup_char_0_0");

            UserData.Save();
        }

        if (userData.data.tutoProgress == 50)
        {
            userData.data.tutoProgress = 51;
            // The item count is saved together with the new progress.
            userData.data.itemNum = 1;

            UserData.Save();

            tutoWinObj = UGUITools.LoadAndAddChild(Main.instance.uiroot, "TutoWindow");
            tutoWinObj.name = "TutoWindow";
            tutoWinObj.GetComponent<TutorialWindow>().Setup(TextData.MasterByID(2030).text, "bustup_char_0_0");
            tutoWinObj.transform.localPosition = new Vector3(0f, 355f, 0f);
        }

        if (userData.data.tutoProgress == 60)
        {
            userData.data.tutoProgress = 61;

            TutorialWindow tw = tutoWinObj.GetComponent<TutorialWindow>();
            tw.Setup(TextData.MasterByID(2040).text, "bustup_char_0_0");

            Main.instance.UpdateExpArea();
            // Hides the window background while the pointer targets the LevelMeter object, placed
            // at (19, -12) in its local space.
            tw.BG.SetActive(false);

            GameObject pursuitObj = UGUITools.LoadAndAddChild(GameObject.Find("LevelMeter"), "PursuitImage");
            pursuitObj.transform.localPosition = new Vector3(19f, -12f, 0f);
            pursuitObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 78.7f));
        }

        if (userData.data.tutoProgress == 70)
        {
            userData.data.tutoProgress = 71;

            GameObjectHelper.DestroyByTag("finger");
          
            TutorialWindow tw = tutoWinObj.GetComponent<TutorialWindow>();
            tw.Setup(TextData.MasterByID(2050).text, "bustup_char_0_0");
        }

        if (userData.data.tutoProgress == 80)
        {
            userData.data.tutoProgress = 81;
            tutoWinObj = UGUITools.LoadAndAddChild(Main.instance.uiroot, "TutoWindow");
            tutoWinObj.name = "TutoWindow";
            tutoWinObj.GetComponent<TutorialWindow>().Setup(TextData.MasterByID(2060).text, "bustup_char_0_0");
            tutoWinObj.transform.localPosition = new Vector3(0f, 355f, 0f);
            // Set after Setup, which would otherwise load bustup_char_0_0 over it.
            tutoWinObj.GetComponent<TutorialWindow>().charImg.sprite = Resources.Load<Sprite>("bustup_char_0_1");
            
        }

        if (userData.data.tutoProgress == 90)
        {
            AdsController.instance.IconShow1();
            AdsController.instance.IconShow2();
            userData.data.tutoProgress = 999;

            // The window goes 1.5 seconds later; its OnDestroy then sees 999 and shows ad icon 1.
            Destroy(tutoWinObj, 1.5f);
            Destroy(this.gameObject);

            UserData.Save();
        }
	}
}

/*
 * Displays a tutorial message with a character bust and, when clicked, advances the shared
 * tutorial progress that TutorialController polls each frame. Setup and OnDestroy hide or show ad
 * icon 1 only once tutoProgress is 999.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialWindow : MonoBehaviour {

    public int startId;
    public int endId;
    public Image charImg;
    public GameObject BG;
    public Text winText;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Setup(string str, string imgName = "bustup_char_0_0")
    {
        winText.text = str;
        charImg.sprite = Resources.Load<Sprite>(imgName);

        if (UserData.instance.data.tutoProgress == 999)
        {
            AdsController.instance.IconHide1();
        }
    }

    public void OnDestroy()
    {
        if (UserData.instance.data.tutoProgress == 999)
        {
            AdsController.instance.IconShow1();
        }
    }

    public void OnClick()
    {
        // 41 becomes 42, updateRandomWalkTime is called on the friend and on each object tagged
        // enemy, and this window closes after 1.5 seconds.
        if (UserData.instance.data.tutoProgress == 41)
        {
            UserData.instance.data.tutoProgress = 42;
            Main.instance.friend.GetComponent<FriendAction>().updateRandomWalkTime();
            foreach (GameObject enemyObj in GameObject.FindGameObjectsWithTag("enemy"))
            {
                enemyObj.GetComponent<Enemy>().updateRandomWalkTime();
            }

            Destroy(this.gameObject, 1.5f);
        }

        // 51 goes to 60 and 81 to 90; TutorialController reacts on its next Update.
        if (UserData.instance.data.tutoProgress == 51)
        {
            UserData.instance.data.tutoProgress = 60;
        }

        if (UserData.instance.data.tutoProgress == 81)
        {
            UserData.instance.data.tutoProgress = 90;
        }
    }
}

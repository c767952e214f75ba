/*
 * Fills a settings window's title and two labels from TextData entries 4, 5 and 6 at Start; the
 * enter and cancel buttons both just destroy the window.
 */
using UnityEngine;

public class SettingWindow : MonoBehaviour {
    public UnityEngine.UI.Text Label1;
    public UnityEngine.UI.Text Label2;
    public UnityEngine.UI.Text TitleLabel;
    
    // Use this for initialization
    void Start () {
        TitleLabel.text = TextData.MasterByID(4).text;
        Label1.text = TextData.MasterByID(5).text;
        Label2.text = TextData.MasterByID(6).text;
    }
	
	// Update is called once per frame
	void Update () {
        	
	}

    public void OnClickEnter()
    {
        GameObject.Destroy(this.gameObject);
    }
    public void OnClickCancel()
    {
        GameObject.Destroy(this.gameObject);
    }
}

/*
 * Plays an ending sequence. After Show, it mutes the music, waits two seconds, moves itself to the
 * top of the UI root, types two TextData texts one character at a time with a typing sound, and
 * then starts a fade on the Fade image. All of the timing runs in one coroutine, so nothing
 * happens until Show is called.
 */
using UnityEngine;
using System.Collections;

public class EndMessage : MonoBehaviour, StoryPopAddIn {

    public string param1 { get; set; }
    public string param2 { get; set; }
    public string param3 { get; set; }
    private float x;
    public UnityEngine.UI.Text Message;
    public UnityEngine.UI.Image Fade;

    public EndMessage()
    {
    }

	// Use this for initialization
	void Start () {
        
	}

    public void Show()
    {
        Debug.Log("EndMessage.Show()");
        StartCoroutine(ShowCo());
    }

    private IEnumerator ShowCo()
    {
        string str1 = TextData.MasterByID(2101).text;
        string str2 = TextData.MasterByID(2102).text;
        BGMManager.instance.Mute();

        yield return new WaitForSeconds(2f);
        // Reparenting under the UI root and making it the last sibling draws this object above the
        // other UI children.
        gameObject.transform.parent = Main.instance.uiroot.transform;
        gameObject.transform.SetAsLastSibling();
        string messege = string.Empty;
        
        Debug.Log("str1:"+str1);

        // Each character takes 0.2 seconds, so a 10-character text takes about 2 seconds to type;
        // a 3-second pause follows each text.
        for (int i = 0; i < str1.Length; i++)
        {
            Debug.Log(messege);
            SoundEffect.Play("se_Type");
            messege += str1[i];
            Message.text = messege;
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(3f);
        Message.text = string.Empty;
        messege = string.Empty;

        for (int i = 0; i < str2.Length; i++)
        {
            messege += str2[i];
            SoundEffect.Play("se_Type");
            Message.text = messege;
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(3f);
        Fade.GetComponent<FadeUIImage>().Fade(0, 1, 4f);
    
        yield return null;
    }

    // Update is called once per frame
    void Update () {
	}
}

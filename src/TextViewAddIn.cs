/*
 * Story popup add-in that hides the front fade and shows param1 as its main text when Show is
 * called.
 */
using UnityEngine;
using System.Collections;

public class TextViewAddIn : MonoBehaviour, StoryPopAddIn {
	
	public UnityEngine.UI.Text MainText;
    public string param1 { get; set; }
    public string param2 { get; set; }
    public string param3 { get; set; }

	// Use this for initialization
	void Start () {
	}

	public void Show(){
		StoryPopupController.instance.frontFade.SetActive (false);
		MainText.text = param1;
	}

	private IEnumerator wait()
	{
        yield return new WaitForSeconds(1.8f);
	}
	// Update is called once per frame
	void Update () {
	}
}

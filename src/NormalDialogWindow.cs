/*
 * Shows a message with either one centred confirm button or a yes/no pair, and reports the choice
 * through two events before the window destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class NormalDialogWindow : MonoBehaviour {

	public Text DialogText;
	//yesとnoボタンの画像の配置をセッティング
	public Image YButton;
	public Image NButton;

	public delegate void OnClickYesButton();
	public event OnClickYesButton onClickYesButton;

	public delegate void OnClickNoButton();
	public event OnClickNoButton onClickNoButton;

	void Start ()	{
	}

	/// <summary>
	/// A type of 0 shows only YButton at x 0, and a type of 1 shows both buttons at x -110 and 110.
	/// Any other type leaves the buttons as they were and only sets the text.
	/// </summary>
	public void Setup(int type, string str)
	{
		if(type ==0){
			YButton.transform.localPosition=new Vector3(0,YButton.transform.localPosition.y,0);
			YButton.gameObject.SetActive(true);
			NButton.gameObject.SetActive(false);
		}
		else if(type==1){
			YButton.gameObject.SetActive(true);
			NButton.gameObject.SetActive(true);
			YButton.transform.localPosition=new Vector3(-110,YButton.transform.localPosition.y,0);
			NButton.transform.localPosition=new Vector3(110,NButton.transform.localPosition.y,0);

		}
		DialogText.text = str;
	}
	// Update is called once per frame
	void Update ()
	{
	}

	public void OnClickYes()
	{
		// The event is raised without a null check, so the caller subscribes before either button
		// can be clicked.
		onClickYesButton ();
		Destroy (gameObject);
	}
	
	public void OnClickNo()
	{
		onClickNoButton();
		Destroy(gameObject);
	}
}

using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens a NormalDialogWindow under Main's uiroot; the answer comes back through the callback.
/// </summary>
public class DialogManager {
	private static DialogManager instance;
	public static DialogManager Instance {
		get {
			if(instance == null) instance = new DialogManager();
			return instance;
		}
	}

	private string yesLabel = "Yes";
	private string noLabel = "No";
	private string closeLabel = "Close";

	/// <summary>
	/// Button texts for the next dialogs: yes and no for a select dialog, close for a submit one.
	/// </summary>
	public void SetLabel(string yes, string no, string close){
		yesLabel = yes;
		noLabel = no;
		closeLabel = close;
	}

	public void ShowSelectDialog(string message, Action<bool> callback){
		ShowSelectDialog(string.Empty, message, callback);
	}

	public void ShowSelectDialog(string title, string message, Action<bool> callback){
		Show(1, string.IsNullOrEmpty(title) ? message : title + "\n" + message, yesLabel, callback);
	}

	/// <summary>
	/// One button, answering true.
	/// </summary>
	public void ShowSubmitDialog(string message, Action<bool> callback){
		Show(0, message, closeLabel, callback);
	}

	private void Show(int type, string text, string yes, Action<bool> callback){
		Debug.Log("Dialog:" + text);
		GameObject obj = UGUITools.LoadAndAddChild(Main.instance.uiroot, "NormalDialogWindow");
		obj.transform.localPosition = Vector3.zero;
		NormalDialogWindow win = obj.GetComponent<NormalDialogWindow>();
		win.Setup(type, text);
		win.YButton.GetComponentInChildren<Text>().text = yes;
		if(type == 1) win.NButton.GetComponentInChildren<Text>().text = noLabel;
		win.onClickYesButton += () => callback(true);
		win.onClickNoButton += () => callback(false);
	}
}

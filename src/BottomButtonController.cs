using UnityEngine;

/// <summary>
/// Bottom bar: 1 opens the shop, 3 the story list, one window at a time; 2 is the open window
/// saying it closed.
/// </summary>
public class BottomButtonController : MonoBehaviour {
	public static BottomButtonController instance;
	private GameObject window;
	private int windowTab;

	void Awake(){
		instance = this;
	}

	public void OnClickBtn1(int tab){
		if(tab == 2){
			window = null;
			return;
		}
		string prefab = tab == 1 ? "PurchaseWindow" : tab == 3 ? "ComebackStoryWin" : null;
		if(prefab == null) return;
		if(window != null){
			if(windowTab == tab) return;
			Destroy(window);
		}
		windowTab = tab;
		window = UGUITools.LoadAndAddChild(Main.instance.uiroot, prefab);
		window.transform.localPosition = Vector3.zero;
	}
}

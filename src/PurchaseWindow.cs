/*
 * Shows five purchasable items with prices taken from PurchaseController and forwards each button
 * press to the matching purchase call. The double-experience purchase and restore buttons are
 * hidden once the player owns double experience or has cleared at least once.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseWindow : MonoBehaviour {
	public Text item1PriceText;
	public Text item2PriceText;
	public Text item3PriceText;
	public Text item4PriceText;
	public Text item5PriceText;

	public GameObject purchaseExpButton;
	public GameObject restoreButton;

	private float secTime;

	private bool downloaded = false;
	private bool setYenLabelFlg = false;
	private UserData userData;

	// Use this for initialization
	void Start () {
		userData = UserData.instance;

		item1PriceText.text = PurchaseController.instance.DoubleExpPrice;
		item2PriceText.text = PurchaseController.instance.MaxEnemy1Price;
		item3PriceText.text = PurchaseController.instance.MaxEnemy2Price;
		item4PriceText.text = PurchaseController.instance.MaxEnemy3Price;
		item5PriceText.text = PurchaseController.instance.MaxEnemy4Price;
		checkForHiddenExpButton ();
	}

	private void checkForHiddenExpButton() {
		// Either condition hides both buttons, and otherwise they stay as laid out.
		if(userData.data.doubleExp || userData.data.clearCount > 0) {
			restoreButton.SetActive (false);
			purchaseExpButton.SetActive (false);
		}

	}

	// Update is called once per frame
	void Update () {
	}

	public void OnClickPurchaseButton1()
	{
		PurchaseController.instance.purchaseDoubleExp();
	}
	
	public void OnClickPurchaseButton2()
	{
		PurchaseController.instance.purchaseMaxenemy1();
	}
	
	public void OnClickPurchaseButton3()
	{
		PurchaseController.instance.purchaseMaxenemy2();
	}
	
	public void OnClickPurchaseButton4()
	{
		PurchaseController.instance.purchaseMaxenemy3();
	}

	public void OnClickPurchaseButton5()
	{
		PurchaseController.instance.purchaseMaxenemy4();

	}
	
	public void OnClickRestore()
	{
		DialogManager.Instance.SetLabel(TextData.MasterByID(12).text,TextData.MasterByID(13).text,TextData.MasterByID(10).text);
		// The labels for the confirmation dialog come from TextData entries 12, 13 and 10 and are
		// set before ShowSelectDialog, and restoreItem runs only when the player confirms.
		DialogManager.Instance.ShowSelectDialog("本当に復元しますか？", result => {
			if(result== true)
			{
				PurchaseController.instance.restoreItem();
			}
			
		});
	}

	public void onClickDestroy() {
		// Notifies the bottom button bar with 2 before this window is destroyed.
		BottomButtonController.instance.OnClickBtn1 (2);
		Destroy (gameObject);
	}
}

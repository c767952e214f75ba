/*
 * Reads each product's price from Store on Awake and grants what the store reports: double exp
 * sets a flag, an item pack adds its count to itemNum, then the data is saved and Main's exp area
 * refreshed.
 */
using UnityEngine;

/// <summary>
/// Buys through the store: double exp, and item packs of 1, 3, 5 and 10. Only a purchase the store
/// confirms grants anything.
/// </summary>
public class PurchaseController : MonoBehaviour {
	public static PurchaseController instance;

	public string DoubleExpPrice;
	public string MaxEnemy1Price;
	public string MaxEnemy2Price;
	public string MaxEnemy3Price;
	public string MaxEnemy4Price;

	private const string DOUBLE_EXP = "double_exp";
	private static readonly string[] ITEM_IDS = { "item_1", "item_3", "item_5", "item_10" };
	/// <summary>
	/// Lines up with ITEM_IDS by position: item_5 sits at index 2 and adds 5 items.
	/// </summary>
	private static readonly int[] ITEM_NUMS = { 1, 3, 5, 10 };

	void Awake(){
		instance = this;
		DontDestroyOnLoad(gameObject);
		DoubleExpPrice = Store.PriceOf(DOUBLE_EXP);
		MaxEnemy1Price = Store.PriceOf(ITEM_IDS[0]);
		MaxEnemy2Price = Store.PriceOf(ITEM_IDS[1]);
		MaxEnemy3Price = Store.PriceOf(ITEM_IDS[2]);
		MaxEnemy4Price = Store.PriceOf(ITEM_IDS[3]);
	}

	public void purchaseDoubleExp(){ Purchase(DOUBLE_EXP); }
	public void purchaseMaxenemy1(){ Purchase(ITEM_IDS[0]); }
	public void purchaseMaxenemy2(){ Purchase(ITEM_IDS[1]); }
	public void purchaseMaxenemy3(){ Purchase(ITEM_IDS[2]); }
	public void purchaseMaxenemy4(){ Purchase(ITEM_IDS[3]); }

	public void restoreItem(){
		Store.Restore(owned => {
			// Each id the store returns as owned is granted in turn, just as a new purchase would
			// be.
			foreach(string id in owned) Grant(id);
		});
	}

	private void Purchase(string productId){
		Store.Purchase(productId, paid => {
			if(paid) Grant(productId);
		});
	}

	private void Grant(string productId){
		Debug.Log("Purchased:" + productId);
		if(productId == DOUBLE_EXP){
			UserData.instance.data.doubleExp = true;
		}else{
			// An id not in ITEM_IDS gives IndexOf -1, and indexing with it throws.
			UserData.instance.data.itemNum += ITEM_NUMS[System.Array.IndexOf(ITEM_IDS, productId)];
		}
		UserData.Save();
		// This object survives scene loads, so a grant can arrive while no Main exists.
		if(Main.instance != null) Main.instance.UpdateExpArea();
	}
}

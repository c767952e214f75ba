using UnityEngine;

/// <summary>
/// Amazon(Android)のアイテム購入
/// </summary>
public class PurchaseHelper : ScriptableObject {
#region 初期化

	//共有
	public static bool _init=false;
	/// <summary>
	/// Repeated calls return at once after the first.
	/// </summary>
	public static void init() {
		if(_init)return;
		_init=true;
	}
#endregion
	/// <summary>
	/// アイテム一覧ボタンを表示させる
	/// </summary>
	public static void ShowItemView() {
	}
	
	/// <summary>
	/// 残りアイテム数を取得
	/// </summary>
	public static int GetItemCount(string key) {
			// Returns 0 for every key.
			return 0;
	}

	/// <summary>
	/// 残りアイテム数をセット
	/// </summary>
	public static void SetItemCount(string key, int value) {
	}

	/// <summary>
	/// 残りアイテム数を増減
	/// </summary>
	public static void AddItemCount(string key, int value) {
	}
}

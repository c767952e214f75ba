using UnityEngine;

/// <summary>
/// IMobileInterstatial & Gamefeatの広告表示ヘルパークラス
/// </summary>
public class AdHelper : ScriptableObject {
	
#region IMobileInterstatial
	/// <summary>
	/// IMobileInterstatial広告の初期化
	/// </summary>
	public static void InitIMobileInterstatial () {
	}

	/// <summary>
	/// IMobileInterstatial広告の表示を開始
	/// </summary>
	public static void StartIMobileInterstatial() {
	}
	
	/// <summary>
	/// IMobileInterstatial広告の表示を停止
	/// </summary>
	public static void StopIMobileInterstatial(){
	}
#endregion
	
#region Gamefeat_icon
	/// <summary>
	/// Gamefeat広告の初期化
	/// </summary>
	public static void InitGamefeatIcon (){
	}
	
	/// <summary>
	/// Gamefeat広告の表示
	/// </summary>
	public static void AddGamefeatIcon () {
	}
	
	/// <summary>
	/// Gamefeat広告の表示を開始
	/// </summary>
	public static void StartGamefeatIcon () {
	}
	
	/// <summary>
	/// Gamefeat広告の表示を停止
	/// </summary>
	public static void StopGamefeatIcon () {
	}
	
	/// <summary>
	///  アプリウォールを表示
	/// </summary>
	public static void StartGamefeatWall () {
	}
#endregion

#region Gamefeat_interstatial
	/// <summary>
	/// Every method in this class is static, so callers use it without an instance.
	/// </summary>
	public static void InitGamefeatInterstatial () {
	}
	
	public static void StartGamefeatInterstatial () {
	}
	
	public static void StopGamefeatInterstatial () {
	}

#endregion
}

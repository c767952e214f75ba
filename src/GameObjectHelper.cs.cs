/*
 * Destroys every active GameObject that carries the given tag, as found by FindGameObjectsWithTag
 * when called.
 */
using UnityEngine;

public class GameObjectHelper : ScriptableObject {
	
#region タグでGameObject Destroy

	/// <summary>
	/// 条件を満たす全GameObjectをDestroyする。
	/// </summary>
	/// <param name="tagName">タグ名</param>
	public static void DestroyByTag(string tagName) {
		//全GameObjectを配列で初期化
		GameObject[] objs = GameObject.FindGameObjectsWithTag(tagName);
		foreach (GameObject obj in objs) {
			Destroy(obj);
		}
	}

#endregion
	
}

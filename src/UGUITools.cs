using UnityEngine;

public static class UGUITools {
	/// <summary>
	/// Instantiates the prefab Resources/name under parent, keeping its local values.
	/// </summary>
	public static GameObject LoadAndAddChild(this GameObject parent, string name) {
		GameObject obj = (GameObject)Object.Instantiate(Resources.Load(name));
		obj.transform.SetParent(parent.transform, false);
		return obj;
	}
}

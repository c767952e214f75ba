/*
 * Destroys target on a UI OnClick message or on a mouse click released over this collider.
 */
using UnityEngine;

public class ClickToDestroy : MonoBehaviour {
	public GameObject target;

	private void OnClick(){
		DestroyTarget();
	}

	private void OnMouseUpAsButton(){
		DestroyTarget();
	}

	private void DestroyTarget () {
		Destroy(target);
	}
	
}

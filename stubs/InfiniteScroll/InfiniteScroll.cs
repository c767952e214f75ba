// Stand-in for the InfiniteScroll uGUI list that ItemControllerInfinite plugs into, written from
// that caller: on Start it builds instantiateItemCount rows from itemPrototype under its own
// transform (the scroll view's content), one below the other, then calls OnPostSetupItems on every
// IInfiniteScrollSetup of its object and onUpdateItem(index, row) for each row. No scrolling
// reuse: each row keeps its index.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public interface IInfiniteScrollSetup
{
	void OnPostSetupItems();
	void OnUpdateItem(int itemCount, GameObject obj);
}

public class InfiniteScroll : UIBehaviour
{
	public RectTransform itemPrototype;
	public int instantiateItemCount;
	public UnityEvent<int, GameObject> onUpdateItem = new UnityEvent<int, GameObject>();

	void Start()
	{
		GameObject[] rows = new GameObject[instantiateItemCount];
		float height = itemPrototype.sizeDelta.y;
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i] = (GameObject)Instantiate(itemPrototype.gameObject);
			rows[i].transform.SetParent(transform, false);
			rows[i].transform.localPosition = itemPrototype.localPosition - new Vector3(0, height * i, 0);
		}
		itemPrototype.gameObject.SetActive(false);
		foreach (IInfiniteScrollSetup setup in GetComponents<IInfiniteScrollSetup>()) setup.OnPostSetupItems();
		for (int i = 0; i < rows.Length; i++) onUpdateItem.Invoke(i, rows[i]);
	}
}

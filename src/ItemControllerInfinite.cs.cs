/*
 * Connects an InfiniteScroll to Item components: once items are set up, it subscribes to item
 * updates and passes each index to the Item inside the recycled object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerInfinite : UIBehaviour, IInfiniteScrollSetup
{
    /// <summary>
    /// アイテムの準備処理.
    /// </summary>
    public void OnPostSetupItems()
    {
        GetComponent<InfiniteScroll>().onUpdateItem.AddListener(this.OnUpdateItem);
        // Unrestricted lets the ScrollRect move without clamping to its content bounds.
        GetComponentInParent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;
    }

    /// <summary>
    /// アイテムが更新されたときに呼ばれるコールバック.
    /// </summary>
    /// <param name="itemCount">アイテムのIndex</param>
    /// <param name="obj">表示するアイテム.</param>
    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        var item = obj.GetComponentInChildren<Item>();
        item.UpdateItem(itemCount);
    }
}

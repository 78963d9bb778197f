using UnityEngine;

/// <summary>
/// Carries the item of a dragged or slotted icon.
/// </summary>
public class ItemHolder : MonoBehaviour
{
    private Item item;

    public void SetItem(Item item)
    {
        this.item = item;
    }

    public Item GetItem()
    {
        return item;
    }
}

/*
 * Models one ship equipment slot whose state lives in its transforms: the first child of slotTrans
 * is the item icon, recognised by its ItemHolder, and lockedObject marks the slot as locked.
 * Initialize empties the slot and puts a lock in it, and TryToUnlock removes that lock once the
 * player's level is high enough and the demo rule allows. PlaceItem either moves a dragged icon in
 * or adds its amount to the item already there.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemSlotController : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private RectTransform slotTrans;
    [SerializeField]
    private Transform lockedObject;
    [SerializeField]
    private bool lockedInDemoVersion;
    [SerializeField]
    private int levelToUnlock;
    [SerializeField]
    private ItemType type;
    [SerializeField]
    private Transform lockedObjectPrefab;

    public void OnPointerClick(PointerEventData ped)
    {
        // Clicks on an unlocked slot do nothing; on a locked slot the popup says whether the demo
        // or the level requirement keeps it locked.
        if(lockedObject == null)
        {
            return;
        }
        if(MustBeLocked())
        {
            InfoPopup.Instance.Show("Locked Field Error", "This field is locked in demo version.", InfoPopup.InfoType.ERROR);
        }
        else
        {
            InfoPopup.Instance.Show("Locked Field Error", string.Format("This field will be unlocked at {0} level.", levelToUnlock), InfoPopup.InfoType.WARNING);
        }
    }

    private bool MustBeLocked()
    {
        return lockedInDemoVersion && DevTestController.Instance.isDemoVersion;
    }

    public void Initialize()
    {
        // A slot that already has a lock is left untouched, so repeated calls add only one lock.
        if (lockedObject != null)
        {
            return;
        }
        // Clearing destroys any item icon, and the new lock is then parented under slotTrans,
        // where IsTaken counts it as a child.
        Clear();
        lockedObject = Instantiate(lockedObjectPrefab);
        lockedObject.SetParent(slotTrans);
        lockedObject.localPosition = Vector2.zero;
    }

    private void Clear()
    {
        for (int i = slotTrans.childCount - 1; i >= 0; --i)
        {
            Destroy(slotTrans.GetChild(i).gameObject);
        }
    }

    public bool IsSameType(ItemType type)
    {
        return this.type == type;
    }

    public Item GetItem()
    {
        return HasItem() ? slotTrans.GetChild(0).GetComponent<ItemHolder>().GetItem() : null;
    }

    public bool HasItem()
    {
        return slotTrans.childCount > 0 && slotTrans.GetChild(0).GetComponent<ItemHolder>() != null;
    }

    public RectTransform GetSlotTrans()
    {
        return slotTrans;
    }

    public void TryToUnlock(int playerLevel)
    {
        if (CannotBeUnlocked(playerLevel))
        {
            return;
        }
        // Unity's Destroy takes effect at the end of the frame, so IsLocked still returns true for
        // the rest of this frame.
        Destroy(lockedObject.gameObject);
    }

    private bool CannotBeUnlocked(int playerLevel)
    {
        return MustBeLocked() || playerLevel < levelToUnlock || lockedObject == null;
    }

    public bool IsLocked()
    {
        return lockedObject != null;
    }

    public bool IsTaken()
    {
        // Counts any child, including the lock, unlike HasItem, which needs an ItemHolder on the
        // first child.
        return slotTrans.childCount > 0;
    }

    public void InitializeItem(Item item)
    {
        // Null and default items leave the slot as it is.
        if (item == null || item.IsDefault())
        {
            return;
        }
        if (slotTrans.childCount > 0)
        {
            // When PlaceNewItem calls this on an empty slot, the dragged icon it just parented is
            // child 0, so that icon is destroyed and replaced by a new icon built from its item.
            Destroy(slotTrans.GetChild(0).gameObject);
        }
        SpaceShipSlotsController.Instance.GetNewItemIconController(item).transform.SetParent(slotTrans);
    }

    public void PlaceItem(RectTransform itemIconTrans)
    {
        if (!HasItem())
        {
            PlaceNewItem(itemIconTrans);
        }
        else
        {
            // An occupied slot stacks: the dropped item's amount is added to the slot's item and
            // the dragged icon is destroyed. Example: 3 in the slot plus 2 dropped shows 5.
            UpdateItemAmount(itemIconTrans.GetComponent<ItemHolder>().GetItem());
            Destroy(itemIconTrans.gameObject);
        }
    }

    private void PlaceNewItem(RectTransform itemIconTrans)
    {
        itemIconTrans.SetParent(slotTrans);
        InitializeItem(itemIconTrans.GetComponent<ItemHolder>().GetItem());
    }

    private void UpdateItemAmount(Item item)
    {
        GetItem().amount += item.amount;
        // The label is refreshed from the same ItemHolder item whose amount was just changed.
        slotTrans.GetChild(0).GetComponent<ItemIconController>().UpdateAmount();
    }
}

/*
 * Owns the inspector-ordered list of the ship's equipment slots and answers lookups by slot type
 * or by drop position. Slots are initialized and unlocked before items are placed in them, the
 * order LobbyController follows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpaceShipSlotsController : Singleton<SpaceShipSlotsController>
{
    [SerializeField] private List<ItemSlotController> itemSlots;
    [SerializeField] private ItemIconController itemIconController;

    public List<ItemSlotController> GetAllSlots()
    {
        return itemSlots;
    }

    public ItemSlotController GetSlotForDraggingItem(RectTransform draggingItem)
    {
        // Returns the first slot, in list order, whose rect contains the dragged item, or null
        // when none does.
        return itemSlots.FirstOrDefault(slot => Utilities.IsInsideAnotherRect(draggingItem, slot.GetSlotTrans()));
    }

    public void InitializeSlots()
    {
        foreach (ItemSlotController slot in itemSlots)
        {
            slot.Initialize();
        }
    }

    public void TryToUnlockSlots()
    {
        foreach (ItemSlotController slot in itemSlots)
        {
            slot.TryToUnlock(Singleton<DevTestController>.Instance.playerData.currentLevel);
        }
    }

    public ItemSlotController GetPrimaryWeaponSlot()
    {
        // First throws InvalidOperationException when no slot has this type.
        return itemSlots.First(slot => slot.IsSameType(ItemType.PRIMARY_WEAPON));
    }

    public ItemSlotController GetSecondaryWeaponSlot()
    {
        return itemSlots.First(slot => slot.IsSameType(ItemType.SECONDARY_WEAPON));
    }

    public List<ItemSlotController> GetPerkSlots()
    {
        return itemSlots.Where(slot => slot.IsSameType(ItemType.PERK)).ToList();
    }

    /// <summary>
    /// The new icon is not given a parent here; the caller places it.
    /// </summary>
    public ItemIconController GetNewItemIconController(Item item)
    {
        ItemIconController itemIcon = Instantiate(itemIconController);
        itemIcon.Initialize(item);
        return itemIcon;
    }
}

/*
 * Drives one item cell used both in the shop and in the player's inventory; which role it plays is
 * decided only by whether its price label is hidden. Initialize fills the cell from an item and
 * sets the sold-out and demo-lock markers. Inventory cells can be dragged: the icon is lifted onto
 * the main canvas and, on release, either goes into a ship slot or snaps back. Left clicks open
 * the hover panel with one SELL or BUY action, whose popups change the player's credits and
 * inventory, save, and refresh the lobby views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemPlaceController : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerClickHandler
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Transform iconPlace;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Text itemAmountText;
    [SerializeField]
    private Text itemSoldInfo;
    [SerializeField]
    private Image itemLockedIcon;
    
    /// <summary>
    /// Sales change this instance's amount directly; limited purchases add the object built by
    /// GetNewItem, while unlimited purchases pass this instance to AddItemToInventory.
    /// </summary>
    private Item item;
    
    public void Initialize(Item item, bool hidePrice = false)
    {
        this.item = item;
        // A sprite covering the whole photo, with a centred pivot, is created on each call.
        icon.sprite = Sprite.Create(item.photo, new Rect(0.0f, 0.0f, item.photo.width, item.photo.height), new Vector2(0.5f,0.5f));
        icon.color = item.color;
        priceText.text = item.GetPriceWithCurrency();
        // Hiding the price is what makes IsInventoryItem true, so this flag fixes the cell's role
        // for dragging, clicking and selling.
        priceText.gameObject.SetActive(!hidePrice);
        itemAmountText.text = item.amount.ToString();
        itemAmountText.gameObject.SetActive(!item.unlimited);
        itemSoldInfo.gameObject.SetActive(IsItemSoldOut());
        itemLockedIcon.gameObject.SetActive(IsItemLockedInDemoVersion());
    }

    private bool IsItemSoldOut()
    {
        // Only shop cells of unlimited items can be sold out, and they are when any ship slot or
        // inventory item has the same name.
        return !IsInventoryItem() && item.unlimited && GetAllPlayerItems().Any(it => it.name == item.name);
    }
    
    private bool IsItemLockedInDemoVersion()
    {
        return item.lockedInDemoVersion && DevTestController.Instance.isDemoVersion;
    }

    private List<Item> GetAllPlayerItems()
    {
        // Empty slots yield null items, which are dropped before the inventory list is appended.
        List<Item> items = SpaceShipSlotsController.Instance.GetAllSlots().Select(slot => slot.GetItem()).Where(it => it != null).ToList();
        items.AddRange(DevTestController.Instance.playerData.inventory);
        return items;
    }

    public void OnBeginDrag(PointerEventData ped)
    {
        // Shop cells ignore all three drag callbacks.
        if (!IsInventoryItem())
        {
            return;
        }
        // The dragged icon carries an ItemHolder so ItemSlotController.PlaceItem can read the item
        // from it; an existing holder is reused.
        AddItemHolder();
        // Moving the icon off iconPlace is what OnEndDrag later checks to learn whether a slot
        // took it.
        icon.transform.SetParent(Utilities.GetMainCanvasTransform());
    }

    private void AddItemHolder()
    {
        if (icon.GetComponent<ItemHolder>() == null)
        {
            icon.gameObject.AddComponent<ItemHolder>().SetItem(item);
        }
        else
        {
            icon.gameObject.GetComponent<ItemHolder>().SetItem(item);
        }
    }

    public void OnDrag(PointerEventData ped)
    {
        if (!IsInventoryItem())
        {
            return;
        }
        icon.rectTransform.position = CursorUtils.GetCursorPosition();
    }

    public void OnEndDrag(PointerEventData ped)
    {
        if (!IsInventoryItem())
        {
            return;
        }
        ItemSlotController slot = SpaceShipSlotsController.Instance.GetSlotForDraggingItem(icon.rectTransform);
        PutItemInCorrectPlace(slot);
        // An icon back under iconPlace means the drop was refused and only the holder is removed;
        // otherwise a slot took the icon or destroyed it when stacking, so the item leaves the
        // inventory and this cell is destroyed.
        if (icon.transform.parent == iconPlace)
        {
            Destroy(icon.GetComponent<ItemHolder>());
        }
        else
        {
            DestroyElement();
        }
    }

    private void PutItemInCorrectPlace(ItemSlotController slot)
    {
        if (CanBePut(slot))
        {
            slot.PlaceItem(icon.rectTransform);
        }
        else
        {
            // A refused icon snaps back to the centre of its place, not where it was dropped.
            icon.transform.SetParent(iconPlace);
            icon.transform.localPosition = Vector2.zero;
        }
    }

    private bool CanBePut(ItemSlotController slot)
    {
        // A drop needs an unlocked slot of the item's type. Example: a perk dropped on a free perk
        // slot is accepted, but on a taken slot only when that slot holds a limited item with the
        // same name, which PlaceItem then stacks.
        if (slot == null || !slot.IsSameType(item.type) || slot.IsLocked())
        {
            return false;
        }
        if (!slot.IsTaken())
        {
            return true;
        }
        Item destinationItem = slot.GetItem();
        return !destinationItem.unlimited && destinationItem.name == item.name;
    }

    private void DestroyElement()
    {
        if (IsInventoryItem())
        {
            DevTestController.Instance.playerData.GetItemFromInventory(item);
        }
        UpdateSlotItem();
        Destroy(gameObject);
    }

    private void UpdateSlotItem()
    {
        // Refreshes the lobby's perk view for perks and its weapon view for every other type, then
        // saves.
        if (item.type == ItemType.PERK)
        {
            LobbyController.Instance.UpdatePerks();
        }
        else
        {
            LobbyController.Instance.UpdateWeapons();
        }
        DevTestController.Instance.SaveActive();
    }

    private bool IsInventoryItem()
    {
        return !priceText.gameObject.activeSelf;
    }

    private bool IsSoldOutInfoVisible()
    {
        return itemSoldInfo.gameObject.activeSelf;
    }

    public void OnPointerClick(PointerEventData ped)
    {
        // A demo-locked item shows only the lock popup, whatever the button; other cells react to
        // left clicks only.
        if (IsItemLockedInDemoVersion())
        {
            ShowItemLockedInfoPopup();
        }
        else if (ped.button == PointerEventData.InputButton.Left)
        {
            ItemHoverController.Instance.ShowBelow(icon.rectTransform, item, GetHoverActions());
        }
    }

    private void ShowItemLockedInfoPopup()
    {
        InfoPopup.Instance.Show("Locked Item", "This item cannot be bought in demo version.", InfoPopup.InfoType.ERROR);
    }

    private List<HoverAction> GetHoverActions()
    {
        List<HoverAction> actions = new List<HoverAction>();
        // Exactly one action is offered, picked by the cell's role.
        actions.Add(IsInventoryItem() ? new HoverAction { action = TryToSellItem, label = "SELL" } : new HoverAction { action = TryToBuyItem, label = "BUY" });
        return actions;
    }

    private void TryToSellItem()
    {
        if (IsLastPrimaryWeapon())
        {
            InfoPopup.Instance.Show("Last Primary Weapon Warning", "You need something to shoot...\nIt is a SPACE SHOOTER game after all.", InfoPopup.InfoType.WARNING);
        }
        else
        {
            ChoicePopup.Instance.Show("Sell Item", "Are you sure you want to sell this item?", SellItem, "Yes", null, "No");
        }
    }

    private bool IsLastPrimaryWeapon()
    {
        // Refuses the sale of a primary weapon when the primary weapon slot is empty and the
        // inventory holds exactly one primary weapon.
        return item.type == ItemType.PRIMARY_WEAPON && SpaceShipSlotsController.Instance.GetPrimaryWeaponSlot().GetItem() == null && DevTestController.Instance.playerData.inventory.Count(i => i.type == ItemType.PRIMARY_WEAPON) == 1;
    }

    private void SellItem()
    {
        // A stack of more than one goes through the slider popup; a single item is sold whole.
        if(item.amount > 1)
        {
            ShowSliderPopup();
        }
        else
        {
            // Credits gained are sellItemModifier times GetPrice, truncated by the int cast; a
            // modifier of 0.5 on a 75 CR item adds 37.
            DevTestController.Instance.playerData.currentCredits += (int)(DevTestController.Instance.sellItemModifier * item.GetPrice());
            DestroyElement();
            DevTestController.Instance.SaveActive();
            LobbyController.Instance.RefreshInventory();
        }
    }

    private void ShowSliderPopup()
    {
        SliderPopup.Instance.Show("Sell Items", "How many items you want to sell?", item.amount, SellSelectedAmountOfItems);
    }

    private void SellSelectedAmountOfItems(int amount)
    {
        // The amount chosen on the slider is priced with GetPrice(amount) and scaled the same way
        // as a single sale.
        DevTestController.Instance.playerData.currentCredits += (int)(DevTestController.Instance.sellItemModifier * item.GetPrice(amount));
        item.amount -= amount;
        // The item leaves the inventory only when the whole stack is sold; otherwise the reduced
        // amount stays and is saved.
        if(item.amount == 0)
        {
            DevTestController.Instance.playerData.GetItemFromInventory(item);
        }
        DevTestController.Instance.SaveActive();
        LobbyController.Instance.RefreshInventory();
    }

    private void TryToBuyItem()
    {
        // Sold-out state is read from the marker Initialize showed, not worked out again.
        if (IsSoldOutInfoVisible())
        {
            InfoPopup.Instance.Show("Buy Item Error", "This item has been sold out.", InfoPopup.InfoType.ERROR);
        }
        else
        {
            ChoicePopup.Instance.Show("Buy Item", "Are you sure you want to buy this item?", BuyItem, "Yes", ChoicePopup.Instance.Hide, "No");
        }
    }

    private void BuyItem()
    {
        ChoicePopup.Instance.Hide();
        // Limited stock asks for an amount up to the cell's amount; an unlimited item is bought
        // once at GetPrice when the credits cover it.
        if (!item.unlimited)
        {
            ShowAmountSelectionPopup();
        }        
        else if(DevTestController.Instance.playerData.currentCredits >= item.GetPrice())
        {
            FinalizeTransaction();
        }
        else
        {
            InfoPopup.Instance.Show("Buy Item Error", "You have insufficient funds to buy this item.", InfoPopup.InfoType.ERROR);
        }
    }

    private void ShowAmountSelectionPopup()
    {
        AmountSelectionPopup.Instance.Show("Buy Items", "How many items you want to buy?", item.amount, BuySelectedAmountOfItems);
    }

    private void BuySelectedAmountOfItems(int amount)
    {
        // Funds are checked against GetPriceWithoutLimits(amount), the same value charged below,
        // and a shortfall leaves credits and inventory unchanged.
        if(DevTestController.Instance.playerData.currentCredits < item.GetPriceWithoutLimits(amount))
        {
            InfoPopup.Instance.Show("Buy Items Error", "You have insufficient funds to buy these items.", InfoPopup.InfoType.ERROR);
        }
        else
        {
            DevTestController.Instance.playerData.currentCredits -= item.GetPriceWithoutLimits(amount);
            DevTestController.Instance.playerData.AddItemToInventory(GetNewItem(amount));
            DevTestController.Instance.SaveActive();
            LobbyController.Instance.RefreshInventory();
        }
    }

    private Item GetNewItem(int amount)
    {
        // The bought amount is set on the object GetCopy returns, not on this cell's item.
        Item copy = item.GetCopy();
        copy.amount = amount;
        return copy;
    }

    private void FinalizeTransaction()
    {
        // Unlimited purchase: GetPrice is charged, this item is added and saved, and both the
        // inventory and the shop view are refreshed.
        DevTestController.Instance.playerData.currentCredits -= item.GetPrice();
        DevTestController.Instance.playerData.AddItemToInventory(item);
        DevTestController.Instance.SaveActive();
        LobbyController.Instance.RefreshInventory();
        ShopView.Instance.Refresh();
    }
}

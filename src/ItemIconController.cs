/*
 * Fills an icon from an item: a sprite built from the item's photo and tinted with its colour, an
 * amount label shown only for limited items, and an ItemHolder component carrying the item, which
 * UpdateAmount later re-reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemIconController : MonoBehaviour
{
    [SerializeField]
    private Image itemIcon;
    [SerializeField]
    private Text itemAmountText;

    public void Initialize(Item item)
    {
        itemIcon.color = item.color;
        itemIcon.sprite = Sprite.Create(item.photo, new Rect(0.0f, 0.0f, item.photo.width, item.photo.height), new Vector2(0.5f, 0.5f));
        itemAmountText.text = item.amount.ToString();
        itemAmountText.gameObject.SetActive(!item.unlimited);
        gameObject.AddComponent<ItemHolder>().SetItem(item);
    }

    public void UpdateAmount()
    {
        Item item = gameObject.GetComponent<ItemHolder>().GetItem();

        itemAmountText.text = item.amount.ToString();
    }
}

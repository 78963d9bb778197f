using System;
using UnityEngine;

/// <summary>
/// A weapon or perk from the shop, the inventory or a ship slot. It is saved inside PlayerData, all
/// but photo and objectReference, which CompleteNonSerializedFields fills back after loading.
/// </summary>
[Serializable]
public class Item
{
    public string name;
    public string description;
    public ItemType type;
    /// <summary>
    /// For a limited shop item, the pack it is bought in; elsewhere, how many the stack holds.
    /// </summary>
    public int amount;
    public bool unlimited;
    /// <summary>
    /// The price of one piece.
    /// </summary>
    public int price;
    public Color color;
    [NonSerialized]
    public Texture2D photo;
    /// <summary>
    /// The weapon prefab whose BulletController the ship fires.
    /// </summary>
    [NonSerialized]
    public GameObject objectReference;
    public PerkType perkType;
    public float perkValue;
    public bool lockedInDemoVersion;

    /// <summary>
    /// A copy of every field, so changing its amount leaves this item as it is.
    /// </summary>
    public Item GetCopy()
    {
        return (Item)MemberwiseClone();
    }

    /// <summary>
    /// The price of amount pieces. A limited item counts at most the pieces it holds: selling 3 of
    /// a stack of 2 pays for 2.
    /// </summary>
    public int GetPrice(int amount = 1)
    {
        return price * (unlimited ? amount : Math.Min(amount, this.amount));
    }

    /// <summary>
    /// The price of amount pieces, however many this item holds: a limited shop item is bought in
    /// any number of its packs.
    /// </summary>
    public int GetPriceWithoutLimits(int amount)
    {
        return price * amount;
    }

    public string GetPriceWithCurrency()
    {
        // For example, 1500 gives "1500 CR".
        return $"{price} CR";
    }

    /// <summary>
    /// An item with no name, as Unity leaves a serializable field that was never set.
    /// </summary>
    public bool IsDefault()
    {
        return string.IsNullOrEmpty(name);
    }

    /// <summary>
    /// Takes back the fields the save file does not hold from the database entry of the same name.
    /// </summary>
    public void CompleteNonSerializedFields(Item source)
    {
        photo = source.photo;
        objectReference = source.objectReference;
    }
}

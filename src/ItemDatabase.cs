using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemDatabase : Singleton<ItemDatabase>
{
    [SerializeField]
    private List<Item> items;

    public Item GetItemByName(string name)
    {
        // The entry itself, or null when no item has that name. Callers copy it before changing it.
        return items.FirstOrDefault(item => item.name == name);
    }

    public List<Item> GetItemsByType(params ItemType[] types)
    {
        // The entries of any of the given types, in the database's order.
        return items.Where(item => types.Contains(item.type)).ToList();
    }
}

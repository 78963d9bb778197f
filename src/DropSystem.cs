/*
 * Decides and spawns item drops. TryToDropItem rolls the low, medium and high tiers independently
 * against a DropChance. For each tier that wins, it looks up a random item name of that tier
 * through ItemDatabase, sets the amount by tier and spawns a falling DroppedItemController at the
 * given position. A per-wave counter caps how many calls may produce drops, and
 * ResetDropEventsCounter must be called between waves to lift the cap. ShowItemCollectedInfo
 * separately shows a floating text for a picked-up item and keeps at most one such text alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DropSystem : Singleton<DropSystem>
{
    [SerializeField]
    private List<DropClass> dropClasses;
    [SerializeField]
    private DroppedItemController droppedItem;
    [SerializeField]
    private float droppedItemSpeed;
    [SerializeField]
    private int dropLimitPerWave;
    /// <summary>
    /// Counts calls that produced at least one item, not items: a call that yields three items adds
    /// one.
    /// </summary>
    private int dropEventsExecuted;
    /// <summary>
    /// Last spawned collected-text, destroyed before a new one is made so texts never stack.
    /// </summary>
    private FloatingText itemCollectedInfo;

    public List<Item> GetDropClassItems(DropLevel level)
    {
        // Item names are resolved through ItemDatabase on every call; First throws
        // InvalidOperationException when no class has this level.
        return dropClasses.First(dc => dc.level == level).itemNames.Select(itemName => 
                ItemDatabase.Instance.GetItemByName(itemName)).ToList();
    }

    public void TryToDropItem(DropChance chance, Vector2 position)
    {
        // Once the limit is reached, every further call drops nothing until ResetDropEventsCounter
        // runs; with a limit of 0, nothing ever drops.
        if(dropEventsExecuted >= dropLimitPerWave) { return; }

        List<Item> itemsToDrop = GetItems(chance);
        // A call whose rolls all fail does not use up the limit.
        if (itemsToDrop.Count > 0) { dropEventsExecuted++; }

        foreach (Item item in itemsToDrop)
        {
            DropItem(item, position);
        }
    }

    private List<Item> GetItems(DropChance chance)
    {
        List<Item> items = new List<Item>();
        // Each tier is rolled on its own, so one call yields zero to three items, at most one per
        // tier.
        items.Add(GetItem(chance.lowLevelChance, DropLevel.LOW));
        items.Add(GetItem(chance.mediumLevelChance, DropLevel.MEDIUM));
        items.Add(GetItem(chance.highLevelChance, DropLevel.HIGH));

        return items.Where(item => item != null).ToList();
    }

    private Item GetItem(int levelChance, DropLevel level)
    {
        if(levelChance == 0) { return null; }

        // Int Range excludes its upper bound, so the roll is 1 to 99 and the tier drops when the
        // roll is at most levelChance: a chance of 30 drops on 30 of 99 rolls, and 99 or more
        // always drops.
        int chance = UnityEngine.Random.Range(1, 100);
        if(levelChance < chance) { return null; }

        List<Item> dropClassItems = GetDropClassItems(level);
        // Picks uniformly among the tier's items; the tier's item list must not be empty.
        Item item = dropClassItems[UnityEngine.Random.Range(0, dropClassItems.Count)];

        return PrepareItem(item, level);
    }

    private void DropItem(Item item, Vector2 position)
    {
        // The item is initialized, placed by StageView, then positioned; localPosition is set
        // after PlaceDroppedItem, so it is relative to wherever that call puts the object.
        DroppedItemController newDroppedItem = Instantiate(droppedItem);
        newDroppedItem.Initialize(item);
        StageView.Instance.PlaceDroppedItem(newDroppedItem);
        newDroppedItem.transform.localPosition = position;
        newDroppedItem.StartFallingDown(droppedItemSpeed);
    }

    private Item PrepareItem(Item item, DropLevel level)
    {
        // The amount is set on the result of GetCopy, not on the list entry; unlimited items keep
        // whatever amount GetCopy gives them.
        Item itemToDrop = item.GetCopy();
        if (itemToDrop.unlimited) { return itemToDrop; }
        itemToDrop.amount = GetCorrectAmount(level);
        return itemToDrop;
    }

    private int GetCorrectAmount(DropLevel level)
    {
        // Fixed stack sizes per tier: LOW gives 1, MEDIUM 2, HIGH 5.
        switch(level)
        {
            case DropLevel.LOW:
                return 1;
            case DropLevel.MEDIUM:
                return 2;
            case DropLevel.HIGH:
                return 5;
        }

        // Reached only for a DropLevel value not handled above.
        throw new IndexOutOfRangeException("Unrecognized drop level type.");
    }

    public void ResetDropEventsCounter()
    {
        dropEventsExecuted = 0;
    }

    public void ShowItemCollectedInfo(Item item)
    {
        // Centred horizontally and 40 units below the stage's top edge, measured in its local
        // coordinates.
        Vector2 textPosition = new Vector2(0, StageView.Instance.GetTrans().GetTopEdgePosition(true) - 40);
        if (itemCollectedInfo != null) { Destroy(itemCollectedInfo.gameObject); }
        itemCollectedInfo = EffectSpawner.Instance.SpawnFloatingText(textPosition, "ITEM COLLECTED",
            GetFormattedItemName(item), 3.0f, 0, 0);
    }

    private string GetFormattedItemName(Item item)
    {
        // Unlimited items show only the name; others put the amount first, so amount 2 and name
        // Laser give "2 x Laser".
        return item.unlimited ? item.name : string.Format("{0} x {1}", item.amount, item.name);
    }
}

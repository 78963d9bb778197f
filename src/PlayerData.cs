/*
 * A serializable record of the player's progress, items, perks and statistics, with helpers that
 * update and format it. CreateNew builds a fresh profile from the stage, achievement and item
 * databases. After a saved profile is loaded, InitializeRequiredFields must run to fill in item
 * fields that are not serialized. Perks are kept both as a list of perk items and as combined
 * values in activePerks, and AddPerk and RemovePerk update the two together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

[Serializable]
public class PlayerData
{
    public DateTime lastGameDate;
    public List<StageShortData> stages;
    public List<Item> inventory;
    public List<Achievement> achievements;
    public List<SpaceShipType> boughtShips;
    public ActivePerks activePerks;
    public SpaceShipType activeShipType;
    public int currentLevel;
    public int currentXP;
    public int currentCredits;
    public TimeSpan playTime;
    public int bulletsShot;
    public int bulletsHit;
    public int opponentsKilled;
    public int bossesKilled;
    public int timesDead;
    public int asteroidsDestroyed;
    public Item primaryWeaponItem;
    public Item secondaryWeaponItem;
    public List<Item> perkItems;
    public int primaryWeaponBulletsShot;
    public int secondaryWeaponBulletsShot;

    /// <summary>
    /// Returns 0 while the stage list is null, just as stagesCount and inventoryItemsCount do for
    /// their lists.
    /// </summary>
    public int stagesCompleted
    {
        get
        {
            return stages == null ? 0 : stages.Count(stage => stage.isCompleted);
        }
    }
    public int stagesCount
    {
        get
        {
            return stages == null ? 0 : stages.Count;
        }
    }
    public int inventoryItemsCount
    {
        get
        {
            return inventory == null ? 0 : inventory.Count;
        }
    }

    public string GetPlayTime()
    {
        // Pads each part to two digits, so 1 hour 5 minutes 9 seconds gives "01:05:09". Hours is
        // only the hour component of the span and does not include whole days.
        return String.Format("{0}:{1}:{2}",
            playTime.Hours < 10 ? "0" + playTime.Hours : playTime.Hours.ToString(),
            playTime.Minutes < 10 ? "0" + playTime.Minutes : playTime.Minutes.ToString(),
            playTime.Seconds < 10 ? "0" + playTime.Seconds : playTime.Seconds.ToString());
    }

    public float GetAccuracy()
    {
        // Returns 0 when nothing has been shot. Otherwise it gives a ratio from 0 to 1; for
        // example, 30 hits from 120 shots gives 0.25.
        if (bulletsShot == 0) return 0;
        return (float)bulletsHit / bulletsShot;
    }

    public void IncreaseCreditsAccount(int value)
    {
        currentCredits += value;
    }

    public void DecreaseCreditsAccount(int value)
    {
        currentCredits -= value;
    }

    public void UpdateBulletsShotValue(int value, bool primaryWeapon)
    {
        if (primaryWeapon)
        {
            // The chained assignment sets bulletsShot equal to the primary counter, so secondary
            // shots never count toward bulletsShot or toward accuracy.
            bulletsShot = primaryWeaponBulletsShot += value;
        }
        else
        {
            secondaryWeaponBulletsShot += value;
        }
    }

    public string GetLastGameDate()
    {
        // The fixed German culture and pattern produce a day-month-year string separated by
        // dashes, whatever the device locale.
        return lastGameDate.ToString("dd-MM-yyyy", new CultureInfo("de-DE"));
    }

    /// <summary>
    /// A new profile starts at level 1 with the small fighter bought and active. The default
    /// weapons are copies of database items, and either weapon is null if its name is not found in
    /// the database.
    /// </summary>
    public static PlayerData CreateNew()
    {
        return new PlayerData()
        {
            currentLevel = 1,
            lastGameDate = DateTime.Now,
            activeShipType = SpaceShipType.SMALL_FIGHTER,
            stages = Singleton<DevTestController>.Instance.GetAllStages().Select(sd => 
                sd.GetStage().GetShortData()).ToList(),
            inventory = new List<Item>(),
            achievements = Singleton<AchievementDatabase>.Instance.GetAllAchievements(),
            boughtShips = new List<SpaceShipType> { SpaceShipType.SMALL_FIGHTER },
            activePerks = new ActivePerks(),
            primaryWeaponItem = Singleton<ItemDatabase>.Instance.GetItemByName(
               Singleton<DevTestController>.Instance.defaultPrimaryWeaponItemName)?.GetCopy(),
            secondaryWeaponItem = Singleton<ItemDatabase>.Instance.GetItemByName(
               Singleton<DevTestController>.Instance.defaultSecondaryWeaponItemName)?.GetCopy(),
            perkItems = new List<Item>(),
        };
    }

    public int GetNextStageId()
    {
        // Stages are checked in list order. The result is -1 when every stage is completed.
        var nextStage = stages.FirstOrDefault(stage => !stage.isCompleted);
        return nextStage != null ? nextStage.id : -1;
    }

    public void SetStageAsCompleted(int id)
    {
        var completedStage = stages.FirstOrDefault(stage => stage.id == id);
        if (completedStage != null) completedStage.isCompleted = true;
    }

    public void AddItemToInventory(Item item)
    {
        // Unlimited items are always added as a separate entry, with no stacking and no amount
        // check.
        if (item.unlimited)
        {
            inventory.Add(item);
            return;
        }
        if (item.amount == 0) return;
        // Limited items stack by name. Adding 3 of an item already held with 5 leaves one entry
        // with 8, and the added object itself is not stored.
        var invItem = inventory.FirstOrDefault(it => it.name == item.name);
        if (invItem != null)
        {
            invItem.amount += item.amount;
        }
        else
        {
            inventory.Add(item);
        }
    }

    public void GetItemFromInventory(Item item)
    {
        inventory.Remove(item);
    }

    public void InitializeRequiredFields()
    {
        InitializeInventoryItems();
        InitializeWeaponItems();
        InitializePerkItems();
    }

    private void InitializeInventoryItems()
    {
        inventory.ForEach(item => item.CompleteNonSerializedFields(
            Singleton<ItemDatabase>.Instance.GetItemByName(item.name)));
    }

    private void InitializeWeaponItems()
    {
        // Default weapons are skipped. The other weapons take their non-serialized fields from a
        // copy of the database item with the same name.
        if(primaryWeaponItem != null && !primaryWeaponItem.IsDefault())
        {
            primaryWeaponItem.CompleteNonSerializedFields(Singleton<ItemDatabase>.Instance.GetItemByName(
                primaryWeaponItem.name).GetCopy());
        }
        if (secondaryWeaponItem != null && !secondaryWeaponItem.IsDefault())
        {
            secondaryWeaponItem.CompleteNonSerializedFields(Singleton<ItemDatabase>.Instance.GetItemByName(
                secondaryWeaponItem.name).GetCopy());
        }
    }

    private void InitializePerkItems()
    {
        perkItems.ForEach(item => item.CompleteNonSerializedFields(
            Singleton<ItemDatabase>.Instance.GetItemByName(item.name).GetCopy()));
    }

    public void ResetPerks()
    {
        activePerks = new ActivePerks();
    }

    public bool HasShip(SpaceShipType shipType)
    {
        return boughtShips.Any(ship => ship == shipType);
    }

    public void AddNewShip(SpaceShipType type)
    {
        boughtShips.Add(type);
    }

    public void AddPerk(Item perk)
    {
        // Perks are unique by name. A second perk with the same name changes neither the list nor
        // activePerks.
        if (perkItems.Any(pi => pi.name == perk.name)) return;
        perkItems.Add(perk);
        activePerks.UpdatePerk(perk.perkType, perk.perkValue);
    }

    public void RemovePerk(Item perk)
    {
        // Removes every entry with that name and passes the reciprocal of the perk value to
        // UpdatePerk. For example, a perk value of 1.25 is passed as 0.8.
        perkItems = perkItems.Where(pi => pi.name != perk.name).ToList();
        activePerks.UpdatePerk(perk.perkType, 1f / perk.perkValue);
    }
}

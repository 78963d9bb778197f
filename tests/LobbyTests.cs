/*
 * Drives the lobby screens end to end: each test starts a game with NewGame, then mixes direct
 * edits of the Player data with Do command strings (click, drag, wait, key, slide, hold and
 * release). Results are checked against Screen, read as one text line per visible element such as
 * "Text Level: 1" or "Button BUY", against the Player fields, and against SaveFile, which holds
 * the saved JSON. Give and ClearFirstStage bundle the steps that several tests share, and Lines
 * counts matching screen lines.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : Play
{
    /// <summary>
    /// Puts copies of the named database items into the inventory and shows it again.
    /// </summary>
    protected static void Give(params string[] names)
    {
        // Copies are added so that the database entry itself never sits in the inventory; the
        // inventory test later checks that the database Rocket still holds 10 after a merge.
        foreach (string name in names)
        {
            Player.AddItemToInventory(ItemDatabase.Instance.GetItemByName(name).GetCopy());
        }
        // The items are added to Player directly, so the refresh follows them to make the shown
        // inventory match before later commands name its items.
        LobbyController.Instance.RefreshInventory();
    }

    /// <summary>
    /// From PRESS SPACE TO START to the lobby, killing each of the first stage's four waves with --dev.
    /// </summary>
    protected static void ClearFirstStage()
    {
        // The same gui command is sent once per wave, each after the wait that comes before that
        // wave. The closing Space and OK click leave the results for the lobby, so callers can go
        // on with "click STAGES".
        string kill = "gui KILL 'EM ALL BEFORE THEY LAY EGGS";
        Do("key Space", "wait 0.5", kill, "wait 4", kill, "wait 4", kill, "wait 11", kill, "wait 1", "key Space", "wait 1", "click OK");
    }

    static int Lines(string start)
    {
        // Matches by prefix, so "Text Stat Name: " counts every stat line whatever its value; for
        // example, two sold-out shop items give 2 for "Text Sold Out: SOLD OUT".
        return Screen.Split('\n').Count(line => line.StartsWith(start));
    }

    [Fact]
    public void LobbyShowsNextStageCreditsLevelBarShipAndBlinkingStart()
    {
        NewGame();
        string screen = Screen;
        Assert.Contains("Text Next Stage: NEXT STAGE: First Contact", screen);
        Assert.Contains("Text Credits Value: 0 CR", screen);
        Assert.Contains("Text Level: 1", screen);
        Assert.Contains("Text Ship Name: Small Fighter", screen);
        // The label is sampled at 0.25 s and again 0.5 s later, and the two samples must differ.
        // This checks the blinking without depending on which phase comes first.
        Do("wait 0.25");
        bool shown = Screen.Contains("Text Start Label: START");
        Do("wait 0.5");
        Assert.NotEqual(shown, Screen.Contains("Text Start Label: START"));
        // 150 XP is expected to reach level 2; the 0.3 s wait lets the lobby pick up the changed
        // XP and credits before they are read.
        Player.currentXP = 150;
        Player.currentCredits = 250;
        Do("wait 0.3");
        Assert.Contains("Text Level: 2", Screen);
        Assert.Contains("Text Level Up: LEVEL UP!", Screen);
        Assert.Contains("Text Credits Value: 250 CR", Screen);
        Do("wait 4");
        Assert.DoesNotContain("LEVEL UP!", Screen);
    }

    [Fact]
    public void ShopSellsUnlimitedItemsOnceAndLimitedOnesInTheChosenAmountWithinFunds()
    {
        NewGame();
        Do("click SHOP", "click PERKS");
        Assert.Contains("Text Price: 500 CR", Screen);
        // Shop item 2 is bought with the starting 0 CR first, to see the refusal; the 1200 CR set
        // next leave 400, so the item costs 800.
        Do("click WEAPONS", "click SHOP ITEM 2", "wait 0.5", "click BUY", "click YES");
        Assert.Contains("You have insufficient funds to buy this item.", Screen);
        Player.currentCredits = 1200;
        Do("click OK", "click SHOP ITEM 2", "wait 0.5", "click BUY", "click YES");
        Assert.Equal(400, Player.currentCredits);
        Assert.Equal(2, Lines("Text Sold Out: SOLD OUT"));
        Do("click SHOP ITEM 2", "wait 0.5", "click BUY");
        Assert.Contains("This item has been sold out.", Screen);
        // With 400 CR left, holding MORE for 0.75 s shows 30 and one LESS brings it to 20. Those
        // 20 rockets take exactly the remaining 400 CR, and the database Rocket keeps its 10.
        Do("click OK", "click SHOP ITEM 4", "wait 0.5", "click BUY", "click YES", "down MORE", "wait 0.75", "up MORE");
        Assert.Contains("Text Amount: 30", Screen);
        Do("click LESS", "click OK");
        Assert.Equal(0, Player.currentCredits);
        Assert.Equal(20, Player.inventory.Single(item => item.name == "Rocket").amount);
        Assert.Equal(10, ItemDatabase.Instance.GetItemByName("Rocket").amount);
        // At 0 CR, one more rocket is refused, and the inventory still lists only the Laser bought
        // earlier and the Rocket stack.
        Do("click SHOP ITEM 4", "wait 0.5", "click BUY", "click YES", "click MORE", "click OK");
        Assert.Contains("You have insufficient funds to buy these items.", Screen);
        Assert.Equal(new[] { "Laser", "Rocket" }, Player.inventory.Select(item => item.name));
    }

    [Fact]
    public void InventoryItemsGoOnlyIntoMatchingUnlockedSlotsWhereStacksMergeAndPerksWork()
    {
        NewGame();
        Give("Rocket", "Cooler");
        // Both drops are refused: a Rocket does not fit the primary slot, and perk slot 3 is
        // locked at level 1. So both items stay, and each icon stays on its parent's position.
        Do("drag INVENTORY ITEM 1 -> PRIMARY WEAPON SLOT", "drag INVENTORY ITEM 2 -> PERK SLOT 3");
        Assert.Equal(2, Player.inventory.Count);
        Assert.All(LobbyController.Instance.GetComponentsInChildren<Image>(false).Where(image => image.name == "Icon"),
            icon => Assert.Equal(icon.transform.parent.position, icon.transform.position));
        Do("click PERK SLOT 3");
        Assert.Contains("Text Info Message: This field will be unlocked at 3 level.", Screen);
        // The given 10 rockets merge into the equipped Rocket stack, making 20.
        Do("click OK", "drag INVENTORY ITEM 1 -> SECONDARY WEAPON SLOT");
        Assert.Equal(20, Player.secondaryWeaponItem.amount);
        Assert.Contains("Text Item Amount: 20", Screen);
        Assert.Equal(10, ItemDatabase.Instance.GetItemByName("Rocket").amount);
        // With one item left, "INVENTORY ITEM" carries no index.
        Do("drag INVENTORY ITEM -> PERK SLOT 2");
        Assert.Empty(Player.inventory);
        Assert.Equal("Cooler", Player.perkItems.Single().name);
        Assert.Equal(2f, Player.activePerks.primaryWeaponCooldownPerk);
        Assert.Contains("\"primaryWeaponCooldownPerk\":2.0", SaveFile);
    }

    [Fact]
    public void InventoryItemsSellOneOrPartOfAStackButNotTheLastPrimaryWeapon()
    {
        NewGame();
        Give("Cooler", "Rocket");
        // The Cooler sells for 200 CR. The Rocket stack of 10 then sells 4 for 40, leaving 6.
        Do("click INVENTORY ITEM", "wait 0.5");
        Assert.Contains("Text Item Name: Cooler", Screen);
        Assert.Contains("Text Description: Primary weapon cools down", Screen);
        Do("click SELL");
        Assert.Contains("Text Choice Message: Are you sure you want to sell this item?", Screen);
        Do("click YES");
        Assert.Equal(200, Player.currentCredits);
        Do("click INVENTORY ITEM", "wait 0.5", "click SELL", "click YES", "slide AMOUNT 4", "click OK");
        Assert.Equal(240, Player.currentCredits);
        Assert.Equal(6, Player.inventory.Single().amount);
        Assert.Contains("\"currentCredits\":240", SaveFile);

        Do("click MAIN MENU", "click YES");
        // The equipped primary weapon goes back into the inventory with no primary left. Saving
        // and loading slot 1 then makes it inventory item 2, whose sale must raise the
        // last-primary-weapon warning.
        Player.inventory.Add(Player.primaryWeaponItem);
        Player.primaryWeaponItem = null;
        DevTestController.Instance.SaveActive();
        Do("click LOAD GAME", "click SLOT 1", "wait 1", "click INVENTORY ITEM 2", "wait 0.5", "click SELL");
        Assert.Contains("Text Info Title: Last Primary Weapon Warning", Screen);
    }

    [Fact]
    public void ShipsPanelListsEveryShipSellsAnotherWithinFundsAndSelectsAnOwnedOne()
    {
        NewGame();
        // Selecting a ship that is not owned only shows it: the active ship type stays the
        // starting one until it is bought.
        Do("click SHIPS", "click SELECT 2");
        Assert.Contains("Text Ship Name: Red Fighter", Screen);
        Assert.Contains("Text Ship Lock Label: NOT OWNED", Screen);
        Assert.Equal(SpaceShipType.SMALL_FIGHTER, Player.activeShipType);
        Do("click BUY");
        Assert.Contains("This ship costs 1500 CR. Are you sure you want to buy it?", Screen);
        Do("click YES");
        Assert.Contains("You have insufficient funds to buy this ship.", Screen);
        // 2000 CR minus the 1500 CR price leaves 500. After the purchase the buy button goes away,
        // and selecting the ship again makes it active without a cancel button.
        Player.currentCredits = 2000;
        Do("click OK", "click BUY", "click YES");
        Assert.Equal(500, Player.currentCredits);
        Assert.DoesNotContain("NOT OWNED", Screen);
        Assert.DoesNotContain("Button BUY", Screen);
        Do("click SELECT 2");
        Assert.Contains("Text Ship Name: Red Fighter", Screen);
        Assert.DoesNotContain("Button CANCEL", Screen);
        Assert.Equal(SpaceShipType.RED_FIGHTER, Player.activeShipType);
        Assert.Contains("\"activeShipType\":0", SaveFile);
    }

    [Fact]
    public void StageSelectorStartsTheNextStageAndReplaysAClearedOneThatStaysCleared()
    {
        NewGame(dev: true);
        Do("gui IMMORTAL", "click STAGES");
        Assert.Contains("Text Stage Name: First Contact", Screen);
        Assert.Contains("Text Stage Name: Alien Nest", Screen);
        Assert.DoesNotContain("CLEAR", Screen);
        // The last stage name, Alien Nest, is drawn grey, and clicking it leaves the stage list on
        // screen.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), StageSelectorView.Instance.GetComponentsInChildren<Text>(false).Last(text => text.name == "Stage Name").color);
        Do("click STAGE 2");
        Assert.Contains("Text Stage Name: Alien Nest", Screen);
        Do("click STAGE 1", "wait 1");
        ClearFirstStage();
        Do("click STAGES");
        Assert.Contains("Text Completed: CLEAR", Screen);
        // Stage 1 is replayed after it was cleared. The ship is then destroyed, which loses the
        // replay, but the stage must still show CLEAR and stay completed in the save.
        Do("click STAGE 1", "wait 1", "key Space", "wait 0.5");
        Assert.Equal(400, Player.currentCredits);
        Assert.Contains("Text Floating Title: WELCOME BONUS", Screen);
        StageView.Instance.GetComponentsInChildren<SpaceShipController>(false).Single().DestroyShip();
        Do("wait 0.5", "key Space", "wait 1", "click STAGES");
        Assert.Contains("Text Completed: CLEAR", Screen);
        Assert.Contains("Text Next Stage: NEXT STAGE: Alien Nest", Screen);
        Assert.Contains("\"stages\":[{\"id\":1,\"isCompleted\":true}", SaveFile);
    }

    [Fact]
    public void StatsShowTheTwelveStatisticsOfThePlayer()
    {
        NewGame();
        Player.opponentsKilled = 7;
        // The 40 shots show up as 40 in two places of the stat list, and 10 hits out of 40 give
        // the 25.0 % entry.
        Player.UpdateBulletsShotValue(40, true);
        Player.bulletsHit = 10;
        Do("click STATS");
        Assert.Equal(12, Lines("Text Stat Name: "));
        string values = string.Join(",", Screen.Split('\n').Where(line => line.StartsWith("Text Stat Value: ")).Select(line => line.Substring(17)));
        // The pattern is anchored and ordered, so it fixes the order of all twelve values. The
        // play time only has to fall within 00:00:00 to 00:00:09.
        Assert.Matches(@"^1,0,00:00:0\d,40,10,40,0,25\.0 %,7,0,0,0/2$", values);
    }

    [Fact]
    public void AchievementsListTheirProgressAndTheWindowShowsOneObtained()
    {
        NewGame();
        Player.primaryWeaponBulletsShot = 250;
        Do("click ACHIEVEMENTS");
        // 250 of the 500 shots needed for Trigger Happy show as 50 %, and the trophy of this
        // achievement is bronze.
        Assert.Equal(13, Lines("Text ACHIEVEMENT(Clone): "));
        Do("click Trigger Happy");
        Assert.Contains("Text Achievement Message: Fire 500 primary weapon shots.", Screen);
        Assert.Contains("Text Achievement Value: Currently: 250", Screen);
        Assert.Contains("Text Completion Percent: 50 %", Screen);
        Image trophy = AchievementInfoPopup.Instance.GetComponentsInChildren<Image>(false).First(image => image.name == "Trophy");
        Assert.Equal((Color)new Color32(205, 127, 50, 255), trophy.color);
        // 6000 CR is expected to earn Rich Pilot; the notice is checked only after both windows
        // are closed and 5 s have passed.
        Player.currentCredits = 6000;
        Do("click CLOSE", "click CLOSE", "wait 5");
        Assert.Contains("Text Obtained Title: Rich Pilot", Screen);
    }

    [Fact]
    public void MainMenuAsksFirstAndKeepsTheSlotItemsInThePlayerData()
    {
        NewGame();
        Give("Thrusters");
        Do("drag INVENTORY ITEM -> PERK SLOT", "click MAIN MENU");
        Assert.Contains("Text Choice Message: Are you sure you want to go to main menu?", Screen);
        // NO keeps the lobby. YES leaves for the main menu, and the items equipped in the slots
        // remain in the player data, including the perk dragged in just before.
        Do("click NO");
        Assert.Contains("Button START", Screen);
        Do("click MAIN MENU", "click YES");
        Assert.Contains("Button NEW GAME", Screen);
        Assert.DoesNotContain("Button START", Screen);
        Assert.Equal("Blaster", Player.primaryWeaponItem.name);
        Assert.Equal("Rocket", Player.secondaryWeaponItem.name);
        Assert.Equal("Thrusters", Player.perkItems.Single().name);
    }
}

/*
 * Checks single game rules directly on their objects rather than through menu clicks: achievement
 * conditions and percents, item prices and copies, inventory stacking, perks, stage order, the
 * save-file round trip, the embedded script runner, edge-crossing tracking, capped drops and
 * level-ups. Each test calls Play.Start first, so the singletons and the data folder start out
 * fresh. The helpers fetch database items, make changeable copies of them, build script components
 * from inline text, and write encrypted script files that scripts can import.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths the game rests on.
/// </summary>
public class RuleTests : Play
{
    /// <summary>
    /// Returns the database's own entry rather than a copy, which lets tests check that the entry
    /// is left unchanged.
    /// </summary>
    static Item Database(string name) => ItemDatabase.Instance.GetItemByName(name);

    /// <summary>
    /// Works on a copy, so setting the amount leaves the database entry at its own amount.
    /// </summary>
    static Item Stack(string name, int amount)
    {
        Item item = Database(name).GetCopy();
        item.amount = amount;
        return item;
    }

    /// <summary>
    /// Each call makes a new GameObject that carries its own script component.
    /// </summary>
    static PythonScript Script(string lines)
    {
        PythonScript script = new GameObject("Rule Script").AddComponent<PythonScript>();
        script.SetLines(lines);
        return script;
    }

    static void WriteScriptFile(string name, string lines)
    {
        // Files go under Src/Py as name_enc.py, encrypted; the import test shows that
        // "#unity_import Lib/inner.py" runs the file written under the name inner.
        File.WriteAllText(Path.Combine(Application.dataPath, "Src", "Py", name + "_enc.py"), DataEncryption.EncryptString(lines));
    }

    /// <summary>
    /// Each row gives the operator, the target, the player's credits, the expected completion and
    /// the expected percent. For example, AT_LEAST 50 with 20 credits is 20 / 50 = 40 %, and
    /// EXACTLY 3 with 2 is 66, with the fraction dropped. Going over an EXACTLY target gives 0.
    /// HIGHER_THAN 5000 with exactly 5000 is 99 and not completed, while LOWER_THAN 20 gives 0 at
    /// 20 and 100 at 19.
    /// </summary>
    [Theory]
    [InlineData(OperatorType.AT_LEAST, 50, 20, false, 40)]
    [InlineData(OperatorType.AT_LEAST, 50, 50, true, 100)]
    [InlineData(OperatorType.AT_MOST, 0, 1, false, 0)]
    [InlineData(OperatorType.EXACTLY, 3, 2, false, 66)]
    [InlineData(OperatorType.EXACTLY, 3, 4, false, 0)]
    [InlineData(OperatorType.HIGHER_THAN, 5000, 5000, false, 99)]
    [InlineData(OperatorType.LOWER_THAN, 20, 20, false, 0)]
    [InlineData(OperatorType.LOWER_THAN, 20, 19, true, 100)]
    public void AchievementCompletionFollowsItsOperator(OperatorType operatorType, float target, int credits, bool completed, int percent)
    {
        Start();
        Player.currentCredits = credits;
        // A CREDITS condition reads Player.currentCredits, which was set just above.
        var achievement = new Achievement { conditionType = ConditionType.CREDITS, operatorType = operatorType, conditionValue = target };
        Assert.Equal(completed, achievement.IsCompleted());
        Assert.Equal(percent, achievement.GetCompletionPercentValue());
    }

    [Fact]
    public void AchievementValuesReadThePlayerStatistics()
    {
        Start();
        Player.bulletsShot = 35;
        Player.bulletsHit = 16;
        Player.playTime = new System.TimeSpan(1, 5, 9);
        Player.SetStageAsCompleted(Player.GetNextStageId());
        Achievement Find(string title) => Player.achievements.Single(achievement => achievement.title == title);
        // 16 hits out of 35 shots is 45.714 %, shown with one decimal place.
        Assert.Equal("45.7 %", Find("Sharpshooter").GetFormattedCurrentConditionValue());
        Assert.False(Find("Sharpshooter").IsCompleted());
        Assert.Equal(91, Find("Sharpshooter").GetCompletionPercentValue());
        // Play time is shown as hours, minutes and seconds, each in two digits.
        Assert.Equal("01:05:09", Find("Night Shift").GetFormattedCurrentConditionValue());
        Assert.True(Find("Night Shift").IsCompleted());
        Assert.Equal("1/" + Player.stagesCount, Find("Stage Master").GetFormattedCurrentConditionValue());
        // One of the two stages completed gives 50 %.
        Assert.Equal(50, Find("Stage Master").GetCompletionPercentValue());
    }

    [Fact]
    public void ItemPricesAndCopies()
    {
        Start();
        Item rockets = Stack("Rocket", 2);
        // Taking a copy and changing its amount leaves the database's Rocket at 10.
        Assert.Equal(10, Database("Rocket").amount);
        // On a 2-rocket stack, asking for 3 gives 40 with limits and 60 without, so the two differ
        // when the stack is smaller than the count asked; the Blaster gives 300 for 3.
        Assert.Equal(40, rockets.GetPrice(3));
        Assert.Equal(60, rockets.GetPriceWithoutLimits(3));
        Assert.Equal(300, Database("Blaster").GetPrice(3));
        Assert.Equal("100 CR", Database("Blaster").GetPriceWithCurrency());
    }

    [Fact]
    public void InventoryAppendsUnlimitedStacksLimitedAndDropsEmpty()
    {
        Start();
        Player.AddItemToInventory(Database("Laser"));
        Player.AddItemToInventory(Database("Laser"));
        Player.AddItemToInventory(Stack("Rocket", 2));
        Player.AddItemToInventory(Stack("Rocket", 3));
        Player.AddItemToInventory(Stack("Pulse Bomb", 0));
        // Both Lasers stay as separate entries, the Rockets merge into one entry of 2 + 3 = 5, and
        // the empty Pulse Bomb stack is never added.
        Assert.Equal(new[] { "Laser", "Laser", "Rocket" }, Player.inventory.Select(item => item.name));
        Assert.Equal(5, Player.inventory[2].amount);
        Assert.Equal(10, Database("Rocket").amount);
    }

    [Fact]
    public void PerksApplyOnceAndMultiply()
    {
        Start();
        Player.AddPerk(Database("Cooler"));
        Player.AddPerk(Database("Cooler"));
        Player.AddPerk(Database("Money Perk"));
        Player.AddPerk(Database("Item Magnet"));
        // Adding Cooler a second time has no effect, so its multiplier stays at 2 and does not
        // double again.
        Assert.Equal(2f, Player.activePerks.primaryWeaponCooldownPerk);
        Assert.Equal(1.5f, Player.activePerks.moneyPerk);
        Assert.Equal(1, Player.activePerks.droppedItemMagnetPerk);
    }

    [Fact]
    public void NextStageIsTheFirstNotCompletedAndMinusOneAtTheEnd()
    {
        Start();
        int first = Player.GetNextStageId();
        Player.SetStageAsCompleted(first);
        Assert.NotEqual(first, Player.GetNextStageId());
        Player.stages.ForEach(stage => Player.SetStageAsCompleted(stage.id));
        // When every stage is completed, the id is -1 and GetNextStage returns null.
        Assert.Equal(-1, Player.GetNextStageId());
        Assert.Null(DevTestController.Instance.GetNextStage());
    }

    [Fact]
    public void SaveFileRoundTripKeepsEmptySlotsAndRestoresItemFields()
    {
        Start();
        Player.currentCredits = 1234;
        Player.playTime = new System.TimeSpan(0, 2, 3);
        Player.AddItemToInventory(Stack("Homing Rocket", 4));
        Player.AddPerk(Database("Thrusters"));
        Player.secondaryWeaponItem = new Item();
        DevTestController.Instance.Save(new List<PlayerData> { null, Player, null });
        string file = File.ReadAllText(DevTestController.savedGamesDataPath);
        Assert.DoesNotContain("currentCredits", file);
        // Spaces and line breaks are removed first, so the check depends only on the empty first
        // slot being written as null.
        Assert.StartsWith("[null,{", SaveFile.Replace(" ", "").Replace("\n", "").Replace("\r", ""));

        List<PlayerData> slots = DevTestController.Instance.GetSavedPlayerData();
        Assert.Null(slots[0]);
        Assert.Null(slots[2]);
        PlayerData loaded = slots[1];
        Assert.Equal(1234, loaded.currentCredits);
        Assert.Equal(Player.playTime, loaded.playTime);
        Assert.Equal(4, loaded.inventory[0].amount);
        // Loaded items have no object reference until InitializeRequiredFields links them back to
        // the database entries with the same item.
        Assert.Null(loaded.inventory[0].objectReference);
        loaded.InitializeRequiredFields();
        Assert.Same(Database("Homing Rocket").objectReference, loaded.inventory[0].objectReference);
        Assert.Same(Database("Homing Rocket").photo, loaded.inventory[0].photo);
        Assert.Same(Database("Blaster").objectReference, loaded.primaryWeaponItem.objectReference);
        Assert.Same(Database("Thrusters").photo, loaded.perkItems[0].photo);
        // A default Item has nothing to match in the database, so its reference stays null.
        Assert.Null(loaded.secondaryWeaponItem.objectReference);
        // Text with accented and non-ASCII characters survives an encrypt and decrypt round trip
        // unchanged.
        Assert.Equal("Žluťoučký kůň ✓", DataEncryption.DecryptString(DataEncryption.EncryptString("Žluťoučký kůň ✓")));
    }

    [Fact]
    public void ScriptImportsNestedFilesInOrderAndLogsItsOutput()
    {
        Start();
        WriteScriptFile("inner", "order = ['inner']\n\norder.append('inner end')");
        WriteScriptFile("outer", "order = []\n#unity_import Lib/inner.py\norder.append('outer')");
        Script("#unity_import Lib/outer.py\n\nprint(order)").Execute();
        // Imports run in place and nest, and the blank lines are ignored, so the list shows inner,
        // its own append, and then outer.
        Assert.Equal("['inner', 'inner end', 'outer']", Host.log.Last().Trim());
    }

    [Fact]
    public void ScriptErrorsAreLogged()
    {
        Start();
        Script("print('before')\nprint(1 / 0)").Execute();
        // A runtime error is logged with the ERROR: prefix, while the print that ran before it
        // stays in the log.
        Assert.Contains(Host.log, line => line.StartsWith("ERROR: ") && line.Contains("ZeroDivisionError"));
        Assert.Equal("before", Host.log.Last().Trim());

        // Importing a type that does not exist throws out of Execute with this message instead of
        // being logged.
        var unknown = Assert.Throws<System.NullReferenceException>(() => Script("import NoSuchClass\nprint(1)").Execute());
        Assert.Equal("Type NoSuchClass does not exist in this project.", unknown.Message);

        Host.log.Clear();
        Script("def broken(:\n    pass").Execute();
        // A syntax error logs exactly one line, and none of the script runs.
        Assert.Equal(new[] { "ERROR: invalid syntax" }, Host.log);
    }

    [Fact]
    public void BorderlessTrackingTakesTheShortestWayFromTheOpponentToTheShip()
    {
        Start();
        RectTransform stage = StageView.Instance.GetTrans();
        Transform ship = new GameObject("Tracked Ship").transform, opponent = new GameObject("Tracker").transform;
        ship.position = new Vector3(stage.GetRightEdgePosition() - 50, 0);
        opponent.position = new Vector3(stage.GetLeftEdgePosition() + 50, 10);
        // The ship is 50 inside the right edge and the opponent 50 inside the left edge, so the
        // shortest way crosses the left edge, giving x = -100 and y = 0 - 10 = -10.
        Assert.Equal(new Vector2(-100, -10), SpaceShipTrackingUtilities.GetDistanceVector(ship, opponent));
        ship.position = new Vector3(0, stage.GetTopEdgePosition() - 50);
        opponent.position = new Vector3(10, stage.GetBottomEdgePosition() + 50);
        // The same crossing works vertically, through the bottom edge.
        Assert.Equal(new Vector2(-10, -100), SpaceShipTrackingUtilities.GetDistanceVector(ship, opponent));
    }

    [Fact]
    public void DropsAreCappedPerWaveWithAmountsByLevel()
    {
        Start();
        var always = new DropChance { lowLevelChance = 99, mediumLevelChance = 99 };
        for (int i = 0; i < 3; i++)
        {
            DropSystem.Instance.TryToDropItem(always, Vector2.zero);
        }
        DroppedItemController[] Dropped() => StageView.Instance.GetComponentsInChildren<DroppedItemController>(true);
        // Three tries with chances of 99 leave 4 drops, with the cap stopping the rest, in amounts
        // 1, 2, 1, 2; the database Rocket stays at 10.
        Assert.Equal(4, Dropped().Length);
        Assert.Equal(new[] { 1, 2, 1, 2 }, Dropped().Select(item => item.GetItem().amount));
        Assert.Equal(10, Database("Rocket").amount);
        DropSystem.Instance.ResetDropEventsCounter();
        DropSystem.Instance.TryToDropItem(new DropChance { highLevelChance = 99 }, Vector2.zero);
        // Resetting the counter lets one more try drop again.
        Assert.Equal(5, Dropped().Length);
    }

    [Fact]
    public void XpReachingALevelConditionLevelsUp()
    {
        NewGame();
        Player.currentXP = 650;
        Do("wait 0.2");
        // 650 XP reaches level 4 within 0.2 s, the lobby shows LEVEL UP, no lock labels remain,
        // and the new level is saved.
        Assert.Contains("Text Level: 4", Screen);
        Assert.Contains("Text Level Up: LEVEL UP!", Screen);
        Assert.DoesNotContain("Lock Label", Screen);
        Assert.Contains("\"currentLevel\":4", SaveFile);
        Player.currentXP = 1000;
        Do("wait 0.2");
        Assert.Equal(5, Player.currentLevel);
    }
}

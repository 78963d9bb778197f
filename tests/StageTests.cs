/*
 * Plays whole stages through the same text commands: entering a stage, flying, shooting, waves and
 * their scripts, stage clear, ship death, pause, the dev window and the demo build. A stage starts
 * from the lobby with START and a loading screen that waits for Space. Most tests use dev mode so
 * that the IMMORTAL and kill-all buttons of the dev window are available. Kill followed by a wait
 * of about 3.2 s steps past the 3-second countdown before each next wave, and Within runs game
 * time until a condition holds.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageTests : Play
{
    /// <summary>
    /// The dev window button that removes every opponent; after it, the opponent count is 0 and
    /// NEXT WAVE shows.
    /// </summary>
    const string Kill = "gui KILL 'EM ALL BEFORE THEY LAY EGGS";

    /// <summary>
    /// With --dev: immortal, START, then Space once PRESS SPACE TO START shows.
    /// </summary>
    static void EnterStage()
    {
        // IMMORTAL keeps the ship alive through long waits, and "wait 1" covers the loading screen
        // before Space is pressed.
        Do("gui IMMORTAL", "click START", "wait 1", "key Space", "wait 0.5");
    }

    /// <summary>
    /// Runs game time in 0.1 s steps until the condition holds or the time is up.
    /// </summary>
    static bool Within(float seconds, Func<bool> condition)
    {
        // Runs up to about seconds / 0.1 steps and stops early once the condition holds; the last
        // check is returned, so a condition that becomes true on the final step still counts.
        for (float waited = 0; waited < seconds && !condition(); waited += 0.1f)
        {
            Do("wait 0.1");
        }
        return condition();
    }

    /// <summary>
    /// Marks the first stage cleared and clears the second, the last one, back to the lobby.
    /// </summary>
    static void ClearLastStage()
    {
        // With stage 1 marked done, the next stage is the second, so the kills and waits below
        // step through its waves, and the final Space leaves STAGE CLEAR for the lobby.
        Player.SetStageAsCompleted(1);
        EnterStage();
        Do(Kill, "wait 3.2", Kill, "wait 0.2", Kill, "wait 3.2", Kill, "wait 0.2", "key Space", "wait 0.5");
    }

    static float Fill(Component indicator)
    {
        // Reads the first Image under the indicator, including inactive ones, whose fill runs from
        // 0 to 1.
        return indicator.GetComponentsInChildren<Image>(true)[0].fillAmount;
    }

    [Fact]
    public void StartStageIsRefusedWithoutAPrimaryWeaponThenLoadsAndWaitsForSpace()
    {
        NewGame();
        Do("click MAIN MENU", "click YES");
        // Moving the primary weapon to the inventory and saving leaves a player with no weapon
        // equipped.
        Player.inventory.Add(Player.primaryWeaponItem);
        Player.primaryWeaponItem = null;
        DevTestController.Instance.SaveActive();
        Do("click LOAD GAME", "click SLOT 1", "wait 1", "click START");
        Assert.Contains("Text Info Message: You need to select weapon before starting the stage.", Screen);
        // The refused start never shows the loading screen.
        Assert.False(LoadingScreen.Instance.gameObject.activeSelf);
        Do("click OK", "drag INVENTORY ITEM -> PRIMARY WEAPON SLOT", "click START");
        // Any one of the three loading texts is accepted.
        Assert.Matches(@"Text Loading Info: (Charging the lasers|Counting the stars|Polishing the hull)\.\.\.", Screen);
        Do("wait 0.3");
        Assert.Contains("Text Loading Info: PRESS SPACE TO START", Screen);
        Do("key Space", "wait 0.5");
        // The first Space after the prompt does not yet put the ship on screen; the ship appears
        // at (0, -400) only after a second press.
        Assert.DoesNotContain("SpaceShipController", Screen);
        Do("key Space", "wait 0.1");
        Assert.Contains("Stage SpaceShipController (0, -400)", Screen);
        Assert.False(LoadingScreen.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void ShipMovesInsideFiresShieldsAndKillsOpponentsThatShootBack()
    {
        NewGame();
        Do("click START", "wait 1", "key Space", "wait 0.5", "hold Space", "wait 0.5");
        Assert.True(Fill(OverheatBar.Instance) > 0);
        Do("wait 3", "release Space");
        Assert.True(Player.opponentsKilled > 0);
        // Each kill gives exactly 10 XP.
        Assert.Equal(10 * Player.opponentsKilled, Player.currentXP);
        Assert.True(Player.bulletsShot > Player.bulletsHit && Player.bulletsHit > 0);
        Assert.NotEmpty(StageView.Instance.GetEffectsByType<Explosion>());
        BulletController rocket = Player.secondaryWeaponItem.objectReference.GetComponent<BulletController>();
        rocket.overheatIncreaseValue = 5;
        OverheatBar.Instance.UpdateOverheatValue(100);
        Do("hold LeftShift", "wait 0.5", "release LeftShift");
        // With the bar at 100 and each rocket adding 5 overheat, no rocket is fired and the amount
        // stays at 10.
        Assert.Equal(10, Player.secondaryWeaponItem.amount);
        rocket.overheatIncreaseValue = 0;
        Do("hold LeftShift", "wait 0.5", "release LeftShift");
        // With no overheat cost, one rocket is fired, so the label, the amount and the indicator
        // all drop from 10 to 9.
        Assert.Contains("Text Secondary Amount: 9", Screen);
        Assert.Equal(9, Player.secondaryWeaponItem.amount);
        Assert.True(Fill(SecondaryWeaponAmountIndicator.Instance) < 1);
        Do("key S", "wait 0.1");
        Assert.False(ShieldIndicator.Instance.IsLoaded());
        // S uses the shield, so its indicator is no longer loaded and the ship carries exactly one
        // active Effect.
        Assert.Single(StageView.Instance.GetActiveSpaceShip().GetComponentsInChildren<Effect>(false));
        Do("hold LeftArrow", "wait 3", "release LeftArrow");
        // Holding left for 3 s stops the ship at x = -880 instead of letting it leave the stage.
        Assert.Contains("Stage SpaceShipController (-880, -400)", Screen);
        // Opponents shoot back eventually, which shows as a bullet not shot by the ship.
        Assert.True(Within(20, () => Scene.stage.GetComponentsInChildren<BulletController>(false).Any(bullet => !bullet.shotByShip)));
    }

    [Fact]
    public void WavesCountDownWithSafeZoneDropsTrackChangeAndCameraShake()
    {
        NewGame(dev: true);
        EnterStage();
        Do(Kill, "wait 0.1");
        Assert.Contains("Text Floating Title: NEXT WAVE", Screen);
        Assert.Contains("Text Floating Message: Starts in 3 seconds...", Screen);
        // During the countdown an effect sits at (0, -300).
        Assert.Contains("Stage Effect (0, -300)", Screen);
        Do("wait 1");
        Assert.Contains("Text Floating Message: Starts in 2 seconds...", Screen);
        Do("wait 2.2");
        // The next wave's opponents enter from outside the 960 half-width, on both sides.
        Assert.Contains(StageView.Instance.GetActiveOpponents(), opponent => opponent is OvalAlienController && opponent.transform.localPosition.x < -960);
        Assert.Contains(StageView.Instance.GetActiveOpponents(), opponent => opponent is GreenCannonController && opponent.transform.localPosition.x > 960);
        Do("hold Space");
        Assert.True(Within(20, () => Screen.Contains("Text Floating Title: ITEM COLLECTED")));
        Item item = Player.inventory.Single();
        // The pickup message shows the collected amount and the item name.
        Assert.Contains($"Text Floating Message: {item.amount} x {item.name}", Screen);
        Do("release Space", Kill, "wait 3.2");
        // The fourth wave switches the stage music to the danger track.
        Assert.Equal("Danger Track", StageView.Instance.GetComponent<AudioSource>().clip.name);
        Vector3 camera = Camera.main.transform.position;
        Do(Kill, "wait 0.5");
        // The next kill shakes the camera, and after 5 s it is back at its starting position.
        Assert.NotEqual(camera, Camera.main.transform.position);
        Do("wait 5");
        Assert.Equal(camera, Camera.main.transform.position);
    }

    [Fact]
    public void WaveScriptsActThroughImportedLinesAndAnErrorIsLogged()
    {
        NewGame(dev: true);
        Player.SetStageAsCompleted(1);
        PythonScript broken = new GameObject("Broken").AddComponent<PythonScript>();
        broken.SetLines("raise Exception('Broken wave')");
        // The third wave's script is replaced by one that raises, to check that a failing script
        // does not stop the stage.
        DevTestController.Instance.GetNextStage().waves[2].eventScript = broken;
        EnterStage();
        Assert.Contains("Asteroid rain started\n", Host.log);
        Assert.Contains("Text Floating Message: Asteroid rain incoming", Screen);
        Assert.True(Within(2, () => Screen.Contains("Stage Asteroid")));
        Do(Kill, "wait 3.2");
        Assert.Contains("Frozen opponents wait for the last one standing\n", Host.log);
        Assert.DoesNotContain("RDController", Screen);
        Do(Kill, "wait 0.2");
        Assert.Contains("Frozen opponents released", Host.log);
        Assert.Contains("Stage RDController", Screen);
        OpponentController rd = StageView.Instance.GetActiveOpponents().First(opponent => opponent is RDController);
        int killed = Player.opponentsKilled, shots = Scene.stage.GetComponentsInChildren<BouncyBulletController>(false).Length;
        // Five touches by the ship's collider kill the RD opponent, counting one kill and adding
        // three bouncy bullets.
        for (int hit = 0; hit < 5; hit++) rd.OnTriggerEnter2D(StageView.Instance.GetActiveSpaceShip().GetComponent<BoxCollider2D>());
        Assert.Equal(killed + 1, Player.opponentsKilled);
        Assert.Equal(shots + 3, Scene.stage.GetComponentsInChildren<BouncyBulletController>(false).Length);
        Do(Kill, "wait 3.2");
        Assert.Contains(Host.log, line => line.StartsWith("ERROR:") && line.Contains("Broken wave"));
        // The script error is logged, yet the wave still brings in its opponent.
        Assert.Contains("Stage SpaceLobsterController", Screen);
    }

    [Fact]
    public void StageClearGivesTheAwardAndSavesAndShipDestroyedCountsADeath()
    {
        NewGame(dev: true);
        Player.AddItemToInventory(ItemDatabase.Instance.GetItemByName("Money Perk").GetCopy());
        LobbyController.Instance.RefreshInventory();
        Do("drag INVENTORY ITEM -> PERK SLOT");
        EnterStage();
        // The waits follow the first stage's waves, including a longer gap before the last one.
        Do(Kill, "wait 3.2", Kill, "wait 3.2", Kill, "wait 10.2", Kill, "wait 0.2");
        Assert.Contains("Text Floating Title: STAGE CLEAR", Screen);
        Do("key Space", "wait 0.5");
        Assert.Contains("Text Info Message: Stage clear!!!\nYour award: 300 CR.", Screen);
        Assert.Contains("Text Next Stage: NEXT STAGE: Alien Nest", Screen);
        // The award is shown as 300 CR and the credits end at 400, which is saved together with
        // stage 1 as completed.
        Assert.Contains("Text Credits Value: 400 CR", Screen);
        Assert.Contains("\"currentCredits\":400", SaveFile);
        Assert.Contains("{\"id\":1,\"isCompleted\":true}", SaveFile);
        Do("click OK", "click MAIN MENU", "click YES", "click NEW GAME", "click SLOT 2", "wait 1");
        // Each slot keeps its own progress, so a new game in slot 2 starts again at the first
        // stage.
        Assert.Contains("Text Next Stage: NEXT STAGE: First Contact", Screen);
        Do("click START", "wait 0.3");
        Assert.Contains("Text Loading Info: PRESS SPACE TO START", Screen);

        // NewGame wipes the data folder again, so this part starts from a fresh first slot.
        NewGame();
        // Holding up for 1.95 s moves a mortal ship into danger.
        Do("click START", "wait 1", "key Space", "wait 0.5", "hold UpArrow", "wait 1.95", "release UpArrow");
        Assert.True(Within(10, () => Screen.Contains("Text Floating Title: SHIP DESTROYED")));
        Do("key Space", "wait 0.5");
        Assert.Contains("Text Next Stage: NEXT STAGE: First Contact", Screen);
        // Death returns to the lobby at the same stage and saves timesDead.
        Assert.Equal(1, Player.timesDead);
        Assert.Contains("\"timesDead\":1", SaveFile);
        Do("click START", "wait 1", "key Space", "wait 0.5");
        Assert.True(Within(5, () => StageView.Instance.GetActiveOpponentsCount() > 0));
        SpaceShipController ship = StageView.Instance.GetActiveSpaceShip();
        Collider2D opponent = StageView.Instance.GetActiveOpponents().First(opp => opp != null).GetComponent<BoxCollider2D>();
        ship.OnTriggerEnter2D(opponent);
        // Two hits from the same opponent in one frame count as a single death.
        ship.OnTriggerEnter2D(opponent);
        Do("wait 0.1");
        Assert.Equal(2, Player.timesDead);
    }

    [Fact]
    public void PauseStopsTheGameUntilPAndThenCoolsDown()
    {
        NewGame();
        Do("click START", "wait 1", "key Space", "wait 0.5", "key P");
        Assert.Contains("Text Floating Title: GAME PAUSED", Screen);
        Assert.Contains("Text Floating Message: Press P to resume...", Screen);
        Do("wait 1.2");
        // After 1.2 s of pause the time scale is 0, and the screen stays the same over the
        // following 2 s.
        Assert.Equal(0, Time.timeScale);
        string paused = Screen;
        Do("wait 2");
        Assert.Equal(paused, Screen);
        Do("key P", "wait 0.2");
        Assert.Equal(1, Time.timeScale);
        Do("key P", "wait 0.2");
        // Pressing P again too soon after resuming is refused with a cooldown message, and time
        // keeps running.
        Assert.Contains("Text Floating Message: You need to wait 9 seconds to use pause again.", Screen);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void DevWindowTogglesImmortalAndLoadingShowersCreditsKillsAllAndShowsTheSlot()
    {
        Start(dev: true);
        // No slot is active before a game starts, and SLOT 2 is shown as index 1.
        Assert.Contains("Active Save Slot: -1", Screen);
        Do("click NEW GAME", "click SLOT 2", "wait 1", "type 3000", "gui ACTIVATE CREDITS SHOWER", "wait 0.2");
        Assert.Contains("Active Save Slot: 1", Screen);
        Assert.Contains("Text Field: 3000", Screen);
        // The typed 3000 fills the text field, and the credits shower sets the player's credits to
        // it.
        Assert.Contains("Text Credits Value: 3000 CR", Screen);
        Do("gui IMMORTAL", "gui DISABLE SEC WEAPON LOADING");
        Assert.Contains("[x] IMMORTAL", Screen);
        Assert.Contains("[x] DISABLE SEC WEAPON LOADING", Screen);
        Do("click START", "wait 1", "key Space", "wait 0.5", "hold UpArrow", "wait 1.95", "release UpArrow", "wait 10");
        Assert.True(Player.bulletsHit > 0);
        // IMMORTAL lets the ship take hits and remain on the stage.
        Assert.NotNull(StageView.Instance.GetActiveSpaceShip());
        Assert.DoesNotContain("SHIP DESTROYED", Screen);
        Do("hold LeftShift", "wait 0.5", "release LeftShift");
        // With loading disabled, half a second of holding fires at least four of the 10 rockets.
        Assert.True(Player.secondaryWeaponItem.amount <= 6);
        Do(Kill, "wait 0.1");
        Assert.Equal(0, StageView.Instance.GetActiveOpponentsCount());
        Assert.Contains("Text Floating Title: NEXT WAVE", Screen);
    }

    [Fact]
    public void DemoDimsAchievementsLocksSlotsItemsAndShipsAndEndsWithThePromo()
    {
        NewGame(demo: true, dev: true);
        Button achievements = GameObject.FindWithTag("Content").GetComponentsInChildren<Button>(true).Single(button => button.name == "ACHIEVEMENTS");
        // In the demo the achievements button is dimmed to an alpha of 80 / 255, and clicking it
        // opens nothing.
        Assert.Equal(80 / 255f, achievements.image.color.a, 3);
        Do("click ACHIEVEMENTS");
        Assert.False(AchievementsView.Instance.gameObject.activeSelf);
        Do("click PERK SLOT 2");
        Assert.Contains("Text Info Message: This field is locked in demo version.", Screen);
        Do("click OK", "click SHOP", "click SHOP ITEM 3");
        Assert.Contains("Text Info Message: This item cannot be bought in demo version.", Screen);
        Do("click OK", "click CLOSE", "click SHIPS", "click BUY");
        Assert.Contains("Text Info Message: This ship cannot be bought in demo version.", Screen);
        Do("click OK", "click CANCEL");
        ClearLastStage();
        // Clearing the last stage in the demo ends with the promo message.
        Assert.Contains("Text Promo Message: THANK YOU FOR PLAYING THE DEMO!", Screen);
        Do("click ITCH.IO", "click FACEBOOK", "click YOUTUBE");
        // The three promo buttons each log one site open, in click order.
        Assert.Equal(new[] { "OpenURL: https://itch.io/", "OpenURL: https://www.facebook.com/", "OpenURL: https://www.youtube.com/" },
            Host.log.Where(line => line.StartsWith("OpenURL")));
    }

    [Fact]
    public void GameCompletedLobbySaysSoWithAnEmptyUpperBar()
    {
        NewGame(dev: true);
        ClearLastStage();
        Assert.Contains("Text Info Title: GAME COMPLETED", Screen);
        // After the last stage the lobby shows GAME COMPLETED with no next stage, and START no
        // longer opens the loading screen.
        Assert.DoesNotContain("Text Next Stage:", Screen);
        Do("click OK", "click START");
        Assert.False(LoadingScreen.Instance.gameObject.activeSelf);
    }
}

/*
 * Drives the main menu through Play's text commands and checks the result on the printed screen,
 * in PlayerPrefs and in the decrypted save file. Each test starts a fresh scene and clicks buttons
 * by their labels. Restart builds the scene again over the same data folder, so a test can check
 * what a second start keeps, such as the saved volume or a filled slot. The tests cover startup
 * music and exit, choosing and overwriting a slot, loading a saved player, the options panel, and
 * the timed credits panels.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Start, Do, Screen, SaveFile and NewGame come from Play, and Play's assembly attribute runs tests
/// one at a time, because every test shares one data folder and the static singletons.
/// </summary>
public class MainMenuTests : Play
{
    /// <summary>
    /// Builds the scene again on the same data folder, as a second start of the program.
    /// </summary>
    protected static void Restart()
    {
        // Unlike Play.Start, this neither deletes the data files nor rewrites the script files, so
        // the save file and stored settings from before the restart stay in place.
        Host.Reset();
        // The two false arguments are demo and dev, in the same order as Play.Start's parameters.
        Scene.Build(false, false);
        Host.Frame();
    }

    [Fact]
    public void StartShowsTheVersionPlaysTheMenuTrackAtTheSavedVolumeAndExitQuits()
    {
        Start();
        // The volume is stored as a whole-number percent, so after Restart the menu track should
        // play at 40 / 100 = 0.4.
        PlayerPrefs.SetInt("OPT_MUSIC_VOLUME", 40);
        PlayerPrefs.Save();
        Restart();
        // Screen prints one element per line as "Kind Name: value", which is why assertions match
        // whole labelled lines.
        Assert.Contains("Text Version: V. 1.0.0", Screen);
        AudioSource track = MainMenu.Instance.GetComponent<AudioSource>();
        Assert.True(track.isPlaying);
        Assert.Equal(0.4f, track.volume);
        Do("click EXIT");
        // The exit click is recorded in Host.quit instead of ending the test process.
        Assert.True(Host.quit);
    }

    [Fact]
    public void NewGameStartsInAnEmptySlotAtOnceAndAsksBeforeReplacingAUsedOne()
    {
        Start();
        Do("click NEW GAME");
        Assert.Contains("Text Game View Title: NEW GAME", Screen);
        // Start deleted every data file, so all three slots show as empty.
        Assert.Equal(3, Screen.Split('\n').Count(line => line == "Text Empty Slot: EMPTY SLOT"));
        Do("click SLOT 1", "wait 1");
        Assert.Contains("Button START", Screen);
        // The save is a three-entry array in slot order, so SLOT 1 fills index 0 and the other two
        // stay null.
        Assert.Matches(@"^\[\{.*\},null,null\]$", SaveFile);
        // The raw file is stored encrypted, so no plain field name appears in it; SaveFile
        // decrypts it for the other checks.
        Assert.DoesNotContain("lastGameDate", File.ReadAllText(DevTestController.savedGamesDataPath));

        Player.currentCredits = 500;
        // Saving 500 credits makes slot 1 a used slot, and the later zero credits show it was
        // really replaced.
        DevTestController.Instance.SaveActive();
        Do("click MAIN MENU", "click YES", "click NEW GAME", "click SLOT 1");
        // Choosing a used slot for a new game asks first; NO returns to the slot list and YES
        // replaces the save with a fresh player.
        Assert.Contains("Text Choice Title: FULL SLOT WARNING", Screen);
        Do("click NO");
        Assert.Contains("Text Game View Title: NEW GAME", Screen);
        Do("click SLOT 1", "click YES", "wait 1");
        Assert.Contains("Text Credits Value: 0 CR", Screen);
        Assert.Contains("\"currentCredits\":0", SaveFile);
    }

    [Fact]
    public void LoadGameShowsTheUsedSlotsAndOpensTheLobbyWithTheSavedPlayer()
    {
        NewGame();
        Player.currentLevel = 2;
        Player.currentXP = 150;
        Player.stages[0].isCompleted = true;
        Player.lastGameDate = new System.DateTime(2020, 1, 31);
        Do("click SHIPS", "click SELECT");
        // The values shown after loading prove these fields were written to the save file before
        // Restart.
        Restart();
        Do("click LOAD GAME");
        string screen = Screen;
        // The date is shown as day-month-year.
        Assert.Contains("Text Last Game Date: LAST GAME DATE:\n31-01-2020", screen);
        Assert.Contains("Text Current Level: CURRENT LEVEL:\n2", screen);
        // One of the two stages is marked completed.
        Assert.Contains("Text Stages Completed: STAGES COMPLETED:\n1/2", screen);
        // The two empty slots cannot be loaded, so their buttons are disabled.
        Assert.Equal(2, screen.Split('\n').Count(line => line == "Button SLOT (disabled)"));
        Do("click SLOT 1", "wait 1");
        Assert.Contains("Text Next Stage: NEXT STAGE: Alien Nest", Screen);
        Assert.Contains("Text Level: 2", Screen);
        Assert.Equal(150, Player.currentXP);
        // Loading stamps the current day into lastGameDate, written as year-month-day in the JSON.
        Assert.Contains("\"lastGameDate\":\"" + System.DateTime.Now.ToString("yyyy-MM-dd"), SaveFile);
    }

    [Fact]
    public void OptionsSetTheVolumesQualityAndResolutionAndShowTheControls()
    {
        Start();
        // The slider fractions 0.3 and 0.5 are stored as the percents 30 and 50, and Medium is
        // quality level 2.
        Do("click OPTIONS", "slide MUSIC VOLUME 0.3", "slide EFFECTS VOLUME 0.5", "click QUALITY", "click Medium",
            "click RESOLUTION", "click 1280:720", "click KEYBOARD CONTROLS");
        Assert.Contains("Text Quality Value: Medium", Screen);
        Assert.Contains("Text Resolution Value: 1280:720", Screen);
        Utilities.ChangeResolution(new Resolution { width = 1280, height = 960 });
        // A 1280 by 960 resolution should give a camera viewport height of 960 / 1080, about
        // 0.8889, checked to four decimals.
        Assert.Equal(960 / 1080f, Camera.main.rect.height, 4);
        Assert.Contains("Text Control: SPACE: PRIMARY WEAPON", Screen);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Do("click BACK", "click CONTROLLER CONTROLS");
        Assert.Contains("Text Control: BUTTON 2: PRIMARY WEAPON", Screen);
        Do("click BACK", "click CLOSE");
        Assert.Contains("Button NEW GAME", Screen);
        Assert.Equal(30, PlayerPrefs.GetInt("OPT_MUSIC_VOLUME"));
        Assert.Equal(50, PlayerPrefs.GetInt("OPT_EFFECTS_VOLUME"));
        Assert.Equal(0.3f, MainMenu.Instance.GetComponent<AudioSource>().volume);
        Do("click NEW GAME", "click SLOT 1", "wait 1");
        // The lobby's music uses the same stored volume as the menu.
        Assert.Equal(0.3f, LobbyController.Instance.GetComponent<AudioSource>().volume);
        Do("click MAIN MENU", "click YES", "click OPTIONS", "slide MUSIC VOLUME 0", "click CLOSE");
        Restart();
        // A volume of zero survives a restart as 0 rather than being taken for an unset value.
        Assert.Equal(0, PlayerPrefs.GetInt("OPT_MUSIC_VOLUME"));
    }

    [Fact]
    public void CreditsShowTheTeamPanelsThenTheAssetGroupsWithTheirSites()
    {
        Start();
        Do("click CREDITS", "wait 1", "click TEAM SITE");
        Assert.Contains("Text Role: PROGRAMMING", Screen);
        // After about 3 s the team panel moves from the first role to the next one and hides the
        // first.
        Do("wait 3");
        Assert.Contains("Text Role: GRAPHICS AND MUSIC", Screen);
        Assert.DoesNotContain("PROGRAMMING", Screen);
        Do("wait 3", "click SITE 2");
        Assert.Contains("Text Asset: SPACE SHIPS PACK", Screen);
        Assert.Contains("Text Asset: EXPLOSIONS PACK", Screen);
        Assert.DoesNotContain("MADE BY", Screen);
        Do("wait 4", "click SITE");
        Assert.Contains("Text Asset: SPACE MUSIC PACK", Screen);
        Assert.DoesNotContain("SPACE SHIPS PACK", Screen);
        // Closing and reopening the credits starts again from the first team panel, whatever panel
        // was showing before.
        Do("click CLOSE", "click CREDITS", "wait 4", "click CLOSE", "click CREDITS", "wait 1", "click TEAM SITE");
        Assert.Contains("Text Role: PROGRAMMING", Screen);
        Assert.DoesNotContain("GRAPHICS AND MUSIC", Screen);
        // Every site click is logged through Host in click order, and the final team click opens
        // the same site as the first one.
        Assert.Equal(new[] { "OpenURL: https://example.com/team", "OpenURL: https://example.com/assets/graphics",
            "OpenURL: https://example.com/assets/music", "OpenURL: https://example.com/team" }, Host.log.Where(line => line.StartsWith("OpenURL")));
    }
}

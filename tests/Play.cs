using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the example's scene afresh and drives it with the example's own commands. The data folder is
/// one per run: DevTestController reads persistentDataPath once.
/// </summary>
public abstract class Play
{
    static readonly string data = Directory.CreateTempSubdirectory("game-tests").FullName;

    protected static PlayerData Player => DevTestController.Instance.playerData;

    protected static void Start(bool demo = false, bool dev = false)
    {
        Host.Reset();
        Random.InitState(1);
        Application.persistentDataPath = Application.dataPath = data;
        foreach (string file in Directory.GetFiles(data))
        {
            File.Delete(file);
        }
        Content.WriteScriptFiles(data);
        Scene.Build(demo, dev);
        Host.Frame();
    }

    /// <summary>
    /// Runs the commands in order and returns what they printed; a name not found fails the test.
    /// </summary>
    protected static string Do(params string[] commands)
    {
        string output = string.Join("\n", commands.Select(Program.Execute).Where(o => o != ""));
        Assert.DoesNotContain("not found:", output);
        return output;
    }

    protected static string Screen => Program.Execute("screen");

    protected static string SaveFile => DataEncryption.DecryptString(File.ReadAllText(DevTestController.savedGamesDataPath));

    /// <summary>
    /// A new game in the first slot, in the lobby.
    /// </summary>
    protected static void NewGame(bool demo = false, bool dev = false)
    {
        Start(demo, dev);
        Do("click NEW GAME", "click SLOT 1", "wait 1");
    }
}

/*
 * Sets up global game state when the scene starts: resolution, the last quality level, a 60 fps
 * target, saved options, a fresh PlayerData, and a startup script run. It holds the current ship
 * template and the player data that other code reads and changes, and stores every save slot
 * together in one encrypted JSON file. It also offers coroutine timing helpers that other code can
 * schedule through it, counts play time, polls achievements every five seconds, and draws an IMGUI
 * debug window when showDevWindow is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.IO;
using JsonFx.Json;
using ixdetix.UI;

public class DevTestController : Singleton<DevTestController>
{
    public StageDatabase devStageDatabase;
    /// <summary>
    /// All save slots share this one file. The whole list is serialized to a JSON array and
    /// encrypted as a single string, so changing one slot means rewriting the entire file.
    /// </summary>
    public static readonly string savedGamesDataPath = Path.Combine(Application.persistentDataPath, "SavedGames.sav");
    public SpaceShipController ship;
    public float sellItemModifier;
    public bool disableSecondaryWeaponLoading;
    public bool immortalLikeTouristicMeat;
    public bool showDevWindow;
    public string defaultPrimaryWeaponItemName;
    public string defaultSecondaryWeaponItemName;
    public string versionInfo;
    public bool isDemoVersion;
    [SerializeField]
    private PythonScript waveEventBaseScript;
    [SerializeField]
    private float pauseLoadingTimeout;

    [ActiveSaveSlot]
    public int activeSaveSlot;

    [PlayerDataAttribute]
    public PlayerData playerData;

    [GameController]
    public int gameController;

    [Header("Custom actions")]
    [FinishWave]
    public int finishWave;
    [SkipGameLoading]
    public int skipGameLoading;
    [StartStage]
    public int startStage;
    [CreditsShower]
    public int creditsShower;
    [PlayerLevel]
    public int playerLevel;
    [TakeScreenshot]
    public int takeScreenshot;
    [HepkoEvent]
    public int hepkoEvent;
    [SlowMotion]
    public int slowMotion;
    [CameraShake]
    public int cameraShake;
    [AsteroidRain]
    public AsteroidRainData asteroidRainData;

    /// <summary>
    /// GUI.Window hands back the rect after a drag and OnGUI stores it here, so the window keeps
    /// its position from frame to frame.
    /// </summary>
    private Rect devWindowRect = new Rect(0, 0, 300, 150);

    private void Awake()
    {
        Utilities.ChangeResolution(Screen.currentResolution);
        // Names.Length - 1 picks the last entry in the quality list.
        QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);
        gameObject.AddComponent<PauseController>().SetLoadingTimeout(pauseLoadingTimeout);
        OptionsData.GetSavedOptions();
        SetTargetFrameRate();
        // PlayerData has to exist before UpdatePlayTime starts below, because that coroutine reads
        // playerData every second.
        playerData = PlayerData.CreateNew();
        waveEventBaseScript.Execute();
        EffectCleaner.InitializeListOfTypes();

        StartCoroutine(UpdatePlayTime());
    }

    private void SetTargetFrameRate()
    {
        Application.targetFrameRate = 60;
    }

    public Stage GetNextStage()
    {
        return devStageDatabase.GetStageById(playerData.GetNextStageId());
    }

    /// <summary>
    /// The weapons from the slot UI go onto the new clone, not onto the template held in ship.
    /// </summary>
    public SpaceShipController GetNewShipInstance()
    {
        SpaceShipController newShip = Instantiate(ship);
        SetSelectedWeapons(newShip);
        return newShip;
    }

    private void SetSelectedWeapons(SpaceShipController ship)
    {
        // Each slot is checked on its own. An empty slot leaves that weapon as the ship instance
        // already has it.
        if (SpaceShipSlotsController.Instance.GetPrimaryWeaponSlot().GetItem() != null)
        {
            ship.SetPrimaryWeapon(SpaceShipSlotsController.Instance.GetPrimaryWeaponSlot().GetItem().objectReference.GetComponent<BulletController>());
        }
        if (SpaceShipSlotsController.Instance.GetSecondaryWeaponSlot().GetItem() != null)
        {
            ship.SetSecondaryWeapon(SpaceShipSlotsController.Instance.GetSecondaryWeaponSlot().GetItem().objectReference.GetComponent<BulletController>());
        }
    }

    /// <summary>
    /// Keeps ship and activeShipType matched, so LoadActiveShip can later look up the same ship
    /// from the database.
    /// </summary>
    public void SetNewShip(SpaceShipController ship)
    {
        this.ship = ship;
        playerData.activeShipType = ship.type;
    }

    public void LoadActiveShip()
    {
        ship = SpaceShipDatabase.Instance.GetSpaceShipByType(playerData.activeShipType);
    }

    public List<StageData> GetAllStages()
    {
        return devStageDatabase.GetAllStages();
    }

    public void AddNewStage(StageData stage)
    {
        devStageDatabase.AddNewStage(stage);
    }

    public bool IsWeaponSelected()
    {
        // Only the primary slot counts; the secondary weapon is optional.
        return SpaceShipSlotsController.Instance.GetPrimaryWeaponSlot().HasItem();
    }

    //--------------------------------------------------------------------------
    //              REGION: Loading and saving game
    //--------------------------------------------------------------------------
	public List<PlayerData> GetSavedPlayerData()
    {
        // On first launch there is no file, so a new file with three empty slots is written and
        // those slots are returned.
        if (!File.Exists(savedGamesDataPath))
        {
            return CreateNewSavedPlayerDataFile();
        }

        // Reverses the write: decrypt the whole file text, then parse it as a JSON array. Null
        // entries stand for empty slots.
        return JsonReader.Deserialize<PlayerData[]>(DataEncryption.DecryptString(File.ReadAllText(savedGamesDataPath))).ToList();
    }

    public List<PlayerData> CreateNewSavedPlayerDataFile()
    {
        // Three slots, each null meaning empty.
        List<PlayerData> loadingResult = new List<PlayerData> {null, null, null};
        File.WriteAllText(savedGamesDataPath, DataEncryption.EncryptString(JsonWriter.Serialize(loadingResult)));
        return loadingResult;
    }

    public void Save(List<PlayerData> dataObjects)
    {
        // Replaces the whole file. The slot count after saving is simply the length of the list
        // given.
        File.WriteAllText(savedGamesDataPath, DataEncryption.EncryptString(JsonWriter.Serialize(dataObjects)));
    }

    public void SaveActive()
    {
        if (activeSaveSlot == -1) return;

        // Reads every slot, replaces only the active one, then writes all of them back so the
        // other slots survive. Example: activeSaveSlot 1 with [A, null, null] gives [A,
        // playerData, null].
        List<PlayerData> dataObjects = GetSavedPlayerData();
        dataObjects[activeSaveSlot] = playerData;
        File.WriteAllText(savedGamesDataPath, DataEncryption.EncryptString(JsonWriter.Serialize(dataObjects)));
    }
    
    public void WaitAndExecute(float timeout, Action<object> actionToExecute)
    {
        // The action is passed null as its argument. The delay uses WaitForSeconds, which runs on
        // scaled time.
        StartCoroutine(WaitAndExecuteCoroutine(timeout, actionToExecute));
    }

    private IEnumerator WaitAndExecuteCoroutine(float timeout, Action<object> actionToExecute)
    {
        yield return new WaitForSeconds(timeout);
        actionToExecute.Invoke(null);
    }

    public void StartInfiniteCoroutine(float timeStep, Action<object> actionToExecute, Func<bool> breakCondition = null)
    {
        StartCoroutine(InfiniteCoroutine(timeStep, actionToExecute, breakCondition));
    }

    private IEnumerator InfiniteCoroutine(float timeStep, Action<object> actionToExecute, Func<bool> breakCondition)
    {
        while (true)
        {
            // Each pass waits one step first, then checks breakCondition before acting. The action
            // is skipped on the step where the condition turns true. With no condition, the loop
            // runs until this object is disabled or destroyed.
            yield return new WaitForSeconds(timeStep);
            if (breakCondition != null && breakCondition.Invoke())
            {
                yield break;
            }
            actionToExecute.Invoke(null);
        }
    }

    public void StartFiniteCoroutine(float timeStep, float timeout, Action<object> actionToExecute)
    {
        StartCoroutine(FiniteCoroutine(timeStep, timeout, actionToExecute));
    }

    private IEnumerator FiniteCoroutine(float timeStep, float timeout, Action<object> actionToExecute)
    {
        while (true)
        {
            yield return new WaitForSeconds(timeStep);
            // Time is taken off before the action runs, so the action runs only while time stays
            // positive. Example: timeStep 1 and timeout 3 leave 2, then 1, then 0. The action runs
            // twice, not three times.
            timeout -= timeStep;
            if (timeout <= 0)
            {
                yield break;
            }
            actionToExecute.Invoke(null);
        }
    }

    public void WaitUntilConditionIsTrueAndExecute(float timeStep, Action<object> actionToExecute, Func<bool> condition)
    {
        // With no condition, nothing is scheduled and the action never runs.
        if (condition == null) return;
        StartCoroutine(WaitUntilConditionIsTrueAndExecuteCoroutine(timeStep, actionToExecute, condition));
    }

    private IEnumerator WaitUntilConditionIsTrueAndExecuteCoroutine(float timeStep, Action<object> actionToExecute, Func<bool> condition)
    {
        while (true)
        {
            // The first check comes one step after the call. Even a condition that is already true
            // waits one timeStep.
            yield return new WaitForSeconds(timeStep);
            if (condition.Invoke())
            {
                actionToExecute.Invoke(null);
                yield break;
            }
        }
    }

    public void WaitAndExecuteWithGamePause(float timeout, Action<object> actionToExecute, Func<bool> condition, Action<object> actionAfterPauseToExecute)
    {
        StartCoroutine(WaitAndExecuteWithGamePauseCoroutine(timeout, actionToExecute, condition, actionAfterPauseToExecute));
    }

    private IEnumerator WaitAndExecuteWithGamePauseCoroutine(float timeout, Action<object> actionToExecute, Func<bool> condition, Action<object> actionAfterPauseToExecute)
    {
        // Yielding the nested coroutine waits for it to finish, so actionToExecute runs after the
        // timeout. Only then does the per-frame polling of condition begin, and
        // actionAfterPauseToExecute runs on the first frame it is true.
        yield return (StartCoroutine(WaitAndExecuteCoroutine(timeout, actionToExecute)));
        while(true)
        {
            if(!condition.Invoke())
            {
                yield return null;
            }
            else
            {
                actionAfterPauseToExecute.Invoke(null);
                yield break;
            }
        }
    }

    private IEnumerator UpdatePlayTime()
    {
        while (true)
        {
            // Each tick adds exactly one second however late WaitForSeconds resumes. The count
            // follows scaled time and stops while Time.timeScale is zero.
            yield return new WaitForSeconds(1);
            playerData.playTime = playerData.playTime.Add(new TimeSpan(0, 0, 1));
        }
    }

    /// <summary>
    /// Keeps the running loop so a second activation stops the old one first, leaving only one loop
    /// running.
    /// </summary>
    private IEnumerator achievementChecking;
    public void ActivateAchievementChecking()
    {
        if (isDemoVersion) return;

        if (achievementChecking != null)
        {
            StopCoroutine(achievementChecking);
        }
        achievementChecking = CheckAndShowAchievementWindow();
        StartCoroutine(achievementChecking);
    }

    private IEnumerator CheckAndShowAchievementWindow()
    {
        // Taken once at activation: achievements already complete at that point count as shown and
        // get no window. Later completions are added to this list by CheckIfAchievementIsObtained.
        var obtainedAchievements = playerData.achievements.Where(ach => ach.IsCompleted()).ToList();

        while (true)
        {
            yield return new WaitForSeconds(5);
            CheckIfAchievementsAreObtained(obtainedAchievements);
        }
    }

    private void CheckIfAchievementsAreObtained(List<Achievement> obtainedAchievements)
    {
        foreach (var achievement in playerData.achievements)
        {
            // Achievements are matched by title, so two achievements with the same title are
            // treated as one.
            if (obtainedAchievements.Any(oa => oa.title == achievement.title)) continue;

            CheckIfAchievementIsObtained(achievement, obtainedAchievements);
        }
    }

    private void CheckIfAchievementIsObtained(Achievement achievement, List<Achievement> obtainedAchievements)
    {
        if (!achievement.IsCompleted()) return;

        // Recorded before the window is shown so the next five-second poll doesn't show it again.
        obtainedAchievements.Add(achievement);
        ObtainedAchievementWindow.Instance.Show(achievement);
    }

    private void OnGUI()
    {
        if (!showDevWindow) return;

        // Window id 0 with DevWindowFunction as its content.
        devWindowRect = GUI.Window(0, devWindowRect, DevWindowFunction, "DEV WINDOW");
    }

    private void DevWindowFunction(int windowID)
    {
        ShowCloseButton();
        immortalLikeTouristicMeat = GUILayout.Toggle(immortalLikeTouristicMeat, "IMMORTAL");
        disableSecondaryWeaponLoading = GUILayout.Toggle(disableSecondaryWeaponLoading, "DISABLE SEC WEAPON LOADING");
        GUILayout.Label("Active Save Slot: " + activeSaveSlot);

        ShowCreditsShowerOption();
        ShowKillAllOpponentsOption();

        // Called last with no rect, so the whole window can be dragged while the controls above
        // still get their clicks first.
        GUI.DragWindow();
    }

    private void ShowCloseButton()
    {
        // Placed from the window's current width: its left edge sits 57 px from the right side and
        // it is 55 px wide, leaving a 2 px margin.
        if (GUI.Button(new Rect(devWindowRect.width - 57, 2, 55, 16), "CLOSE"))
        {
            showDevWindow = false;
        }
    }

    /// <summary>
    /// Created once and kept across OnGUI calls, so the amount typed in the field carries over
    /// between frames.
    /// </summary>
    private CreditsShowerAttribute creditsShowerAttribute;
    private void ShowCreditsShowerOption()
    {
        if (creditsShowerAttribute == null)
        {
            creditsShowerAttribute = new CreditsShowerAttribute();
        }

        GUILayout.BeginHorizontal();
        string amountString = GUILayout.TextField(creditsShowerAttribute.amount.ToString(), GUILayout.Width(80f));       
        // TryParse sets the amount to 0 when the text can't be parsed, so clearing the field or
        // typing letters resets it to 0.
        int.TryParse(amountString, out creditsShowerAttribute.amount);
        
        if (GUILayout.Button("ACTIVATE CREDITS SHOWER"))
        {
            creditsShowerAttribute.AddCredits();
        }

        GUILayout.EndHorizontal();
    }

    private void ShowKillAllOpponentsOption()
    {
        if (GUILayout.Button("KILL 'EM ALL BEFORE THEY LAY EGGS"))
        {
            new FinishWaveAttribute().finishWaveAction();
        }
    }
}

/*
 * Runs a stage from loading through to the return to the lobby. LoadStage shows the loading screen
 * and starts a coroutine that clears the view, preloads objects, loads the track, ship, background
 * and first-wave opponents, and then waits for space. A watcher then polls every 0.05 s; when no
 * opponents remain, it marks the wave done and either loads the next wave after a 3 or 10 second
 * countdown or completes the stage. A single static field holds the current watcher.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public static class StageLoader {
    /// <summary>
    /// Handle to the running watcher; StopNextWaveSwitcherCoroutine stops whichever watcher was
    /// stored last.
    /// </summary>
    private static IEnumerator nextWaveSwitcher;

    public static void LoadStage(Stage stage, SpaceShipController ship) {
        Singleton<LoadingScreen>.Instance.Show();
        Singleton<LobbyController>.Instance.Hide();

        // Hosted on the loading screen because this class is static.
        Singleton<LoadingScreen>.Instance.StartCoroutine(LoadStageCoroutine(stage, ship));
    }

    private static IEnumerator LoadStageCoroutine(Stage stage, SpaceShipController ship) {
        yield return new WaitForSeconds(0.1f);
        Singleton<StageView>.Instance.ClearAll();

        stage.PreloadObjects();
        Singleton<StageView>.Instance.LoadTrack(stage.track);
        Singleton<StageView>.Instance.LoadShip(ship);
        Singleton<StageView>.Instance.SetBackground(stage.background);
        // The first unfinished wave's opponents are placed while the loading screen still covers
        // the view.
        LoadOpponents(stage.GetNextWave());

        Singleton<DropSystem>.Instance.ResetDropEventsCounter();

        Singleton<LoadingScreen>.Instance.ShowReadyToStartInfo(() => {
            StartNewStage(stage);
        });   
    }

    private static void LoadOpponents(Wave wave) {
        var index = 0;
        foreach (var unfrozenOpponentInfo in wave.GetUnfrozenOpponentsInfo()) {
            Singleton<StageView>.Instance.LoadOpponents(
                unfrozenOpponentInfo.preloadedOpponents ?? OpponentDesignCreator.CreateOpponents(unfrozenOpponentInfo.design),
                unfrozenOpponentInfo.design,
                index++ == 0
            );
        }
    }

    private static IEnumerator ObserveAndSwitchToNextWaveCoroutine(Stage stage, Wave wave) {
        while (true) {
            yield return new WaitForSeconds(0.05f);
            if (Singleton<StageView>.Instance.GetActiveOpponentsCount() != 0) {
                continue;
            }

            SwitchToNextWave(stage, wave);
        }
    }

    private static void SwitchToNextWave(Stage stage, Wave wave) {
        // Stopping the watcher keeps it from switching again while the view is empty during the
        // countdown.
        StopNextWaveSwitcherCoroutine();
        wave.isCompleted = true;

        Singleton<StageView>.Instance.Clear();

        var nextWave = stage.GetNextWave();
        if (nextWave == null) {
            ExecuteStageClearActions(stage);
            return;
        }
        LoadWave(stage, nextWave);
    }

    public static void LoadWave(Stage stage, Wave wave) {
        if (wave.safeZoneEnabled) {
            Singleton<EffectSpawner>.Instance.SpawnSafeZone(wave.safeZonePosition, 75f, 3f);
        }

        Singleton<DropSystem>.Instance.ResetDropEventsCounter();

        if (wave.designs.Any(design => design.type == OpponentDesignType.SINGLE)) {
            Singleton<EffectSpawner>.Instance.SpawnCameraShake(10, 5);
        }

        // Waves with a SINGLE design get a camera shake and a 10 s delay instead of 3 s.
        var delay = wave.designs.Any(design => design.type == OpponentDesignType.SINGLE) ? 10 : 3;
        ShowNextWaveInfo(wave);

        Singleton<StageView>.Instance.StartCoroutine(WaitAndLoadOpponentsCoroutine(stage, wave, delay));
    }

    private static void ShowNextWaveInfo(Wave wave) {
        var timeout = wave.designs.Any(design => design.type == OpponentDesignType.SINGLE) ? 10 : 3;
        var countdown = CountdownCoroutine(timeout);
        Singleton<StageView>.Instance.StartCoroutine(countdown);
        // The floating text receives the same enumerator that the view is running.
        Singleton<EffectSpawner>.Instance.SpawnFloatingText(Vector2.zero, "NEXT WAVE", timeout, countdown);
    }

    private static IEnumerator CountdownCoroutine(int timeout) {
        while (timeout > 0) {
            // The post-decrement shows the current value first; for example, timeout 3 yields 3,
            // 2, 1 and then ends.
            yield return $"Starts in {timeout--} seconds...";
            yield return new WaitForSeconds(1);
        }
    }

    private static IEnumerator WaitAndLoadOpponentsCoroutine(Stage stage, Wave wave, float delay) {
        yield return new WaitForSeconds(delay);
        LoadOpponents(wave);

        if (wave.track != null) {
            Singleton<StageView>.Instance.LoadTrack(wave.track);
        }
        Singleton<StageView>.Instance.ApplyWaveLoadingChanges(wave);
        wave.ExecuteEventScript();
        // The new watcher starts only after opponents are loaded, so the empty view during the
        // delay cannot trigger a switch.
        nextWaveSwitcher = ObserveAndSwitchToNextWaveCoroutine(stage, wave);
        Singleton<StageView>.Instance.StartCoroutine(nextWaveSwitcher);
    }

    private static void StartNewStage(Stage stage) {
        Singleton<StageView>.Instance.Show();
        // GetNextWave returns the same wave on each of the three calls, since nothing completes in
        // between; its opponents were already loaded during loading.
        stage.GetNextWave().ExecuteEventScript();
        Singleton<StageView>.Instance.ApplyWaveLoadingChanges(stage.GetNextWave());
        nextWaveSwitcher = ObserveAndSwitchToNextWaveCoroutine(stage, stage.GetNextWave());
        Singleton<StageView>.Instance.StartCoroutine(nextWaveSwitcher);
    }

    private static void ExecuteStageClearActions(Stage stage) {
        stage.Complete();
        Singleton<EffectSpawner>.Instance.SpawnFloatingText(Vector2.zero, "STAGE CLEAR", "Press Space to continue");
        Singleton<StageView>.Instance.StartCoroutine(WaitForSpacePressCoroutine(stage));
    }

    public static IEnumerator WaitForSpacePressCoroutine(Stage stage) {
        // The loop ends once the stage view is inactive; ComeBackToLobby hides it, so one press is
        // handled.
        while (Singleton<StageView>.Instance.gameObject.activeSelf) {
            yield return new WaitForSeconds(0.001f);
            if (PressedKeysGetter.IsSpacePressed(false)) {
                ComeBackToLobby(stage);
            }
        }
    }

    private static void ComeBackToLobby(Stage stage) {
        // Resetting the next incomplete stage clears its wave flags and lists. A replayed stage
        // then gets its completed flags back before the data is saved and the pool is destroyed.
        StageDataChangesDiscarder.DiscardChangesForActiveStage();
        stage.CompleteIfCompletedEarlier();
        Singleton<DevTestController>.Instance.SaveActive();
        stage.DestroyObjectsContainer();
        EffectCleaner.CleanAllEffects();
        Singleton<StageView>.Instance.Hide();
        Singleton<LobbyController>.Instance.Show(
            Singleton<DevTestController>.Instance.GetNextStage(),
            Singleton<DevTestController>.Instance.ship
        );
    }

    public static void StopNextWaveSwitcherCoroutine() {
        Singleton<StageView>.Instance.StopCoroutine(nextWaveSwitcher);
    }
}

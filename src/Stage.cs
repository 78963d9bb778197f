/*
 * Holds one stage's settings and runtime progress, and manages its pool of pre-created objects.
 * PreloadObjects builds an inactive container with one child per wave of opponents and an
 * "Effects" child holding the configured number of each effect. GetPreloadedEffect hands effects
 * out from that pool, and GetPreloadedEffectBack parks them off-screen again. Completion is
 * mirrored into player data: Complete marks the stage and grants credits, SetAsIncompleted resets
 * a replayed stage, and CompleteIfCompletedEarlier restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class StageShortData {
    public int id;
    public bool isCompleted;

    public StageShortData() { }
}

/// <summary>
/// Counts of each effect kind created in PreloadEffects.
/// </summary>
[Serializable]
public class PreloadedEffectsInfo {
    public int asteroidsAmount;
    public int explosionsAmount;
    public int giantExplosionsAmount;
    public int shatterExplosionsAmount;
    public int fragExplosionsAmount;
}

[Serializable]
public class Stage {
    [LabelField(typeof(int), "ID\t")]
    public int id;
    public string name;
    public bool isCompleted;
    public AudioClip track;
    public Texture2D background;
    public int stageClearCreditsAward;

    public PreloadedEffectsInfo preloadedEffectsInfo;

    public List<Wave> waves;

    /// <summary>
    /// Runtime-only values that are not saved with the asset.
    /// </summary>
    [NonSerialized]
    public string containerName;
    [NonSerialized]
    public bool completedEarlier;

    /// <summary>
    /// Both stay null until PreloadObjects runs.
    /// </summary>
    private Transform preloadedObjectsContainer;
    private Transform effectsContainer;

    public Wave GetNextWave() {
        // Returns the first unfinished wave in list order, or null once all waves are complete.
        return waves.FirstOrDefault(wave => !wave.isCompleted);
    }

    public Wave GetWaveByIndex(int index) {
        // Returns null past the end; for example, with 3 waves, index 3 fails 3 >= 4.
        return waves.Count >= index + 1 ? waves[index] : null;
    }

    public void PreloadObjects() {
        containerName = name + " Preloaded objects";
        preloadedObjectsContainer = new GameObject(containerName).transform;
        // Kept inactive so the preloaded objects neither show nor run until they are taken out.
        preloadedObjectsContainer.gameObject.SetActive(false);

        var index = 0;
        foreach (var wave in waves) {
            PreloadWaveObjects(preloadedObjectsContainer, wave, index++);
        }
        PreloadEffects(preloadedObjectsContainer);
    }

    private void PreloadWaveObjects(Transform parent, Wave wave, int index) {
        var container = new GameObject("Wave " + index).transform;
        container.SetParent(parent);

        // Replaces any list left over from an earlier load.
        wave.preloadedOpponentsInfos = new List<PreloadedOpponentsInfo>();
        foreach (var design in wave.designs) {
            wave.preloadedOpponentsInfos.Add(PreloadWaveDesign(container, design));
        }
    }

    private PreloadedOpponentsInfo PreloadWaveDesign(Transform container, OpponentDesign design) {
        var opponents = GetOpponents(design);
        foreach (var opp in opponents) {
            opp.controller.transform.SetParent(container);
        }

        return new PreloadedOpponentsInfo {
            design = design,
            preloadedOpponents = opponents
        };
    }

    private List<OpponentCreationInfo> GetOpponents(OpponentDesign design) {
        return OpponentDesignCreator.CreateOpponents(design);
    }

    private void PreloadEffects(Transform parent) {
        effectsContainer = new GameObject("Effects").transform;
        effectsContainer.SetParent(parent);

        PreloadAsteroids();
        PreloadExplosions();
        PreloadGiantExplosions();
        PreloadShatterExplosions();
        PreloadFragExplosions();
    }

    private void PreloadAsteroids() {
        for (int i = 0; i < preloadedEffectsInfo.asteroidsAmount; i++) {
            // Each new effect is parked in the pool at once.
            GetPreloadedEffectBack(Singleton<EffectSpawner>.Instance.PreloadAsteroid());
        }
    }

    private void PreloadExplosions() {
        for (int i = 0; i < preloadedEffectsInfo.explosionsAmount; i++) {
            GetPreloadedEffectBack(Singleton<EffectSpawner>.Instance.PreloadExplosion());
        }
    }

    private void PreloadGiantExplosions() {
        for (int i = 0; i < preloadedEffectsInfo.giantExplosionsAmount; i++) {
            GetPreloadedEffectBack(Singleton<EffectSpawner>.Instance.PreloadGiantExplosion());
        }
    }

    private void PreloadShatterExplosions() {
        for (int i = 0; i < preloadedEffectsInfo.shatterExplosionsAmount; i++) {
            GetPreloadedEffectBack(Singleton<EffectSpawner>.Instance.PreloadShatterExplosion());
        }
    }

    private void PreloadFragExplosions() {
        for (int i = 0; i < preloadedEffectsInfo.fragExplosionsAmount; i++) {
            GetPreloadedEffectBack(Singleton<EffectSpawner>.Instance.PreloadFragExplosion());
        }
    }

    public void GrantAward() {
        Singleton<DevTestController>.Instance.playerData.IncreaseCreditsAccount(GetAwardValue());
        Singleton<EffectSpawner>.Instance
            .StartCoroutine(WaitUntilLobbyIsActiveAndShowInfo());
    }

    private int GetAwardValue() {
        // The cast truncates; for example, 99 × 1.25 = 123.75 gives 123.
        return (int) (stageClearCreditsAward * Singleton<DevTestController>.Instance.playerData.activePerks.moneyPerk);
    }

    public void Complete() {
        isCompleted = true;
        Singleton<DevTestController>.Instance.playerData.SetStageAsCompleted(id);
        GrantAward();
    }

    private System.Collections.IEnumerator WaitUntilLobbyIsActiveAndShowInfo() {
        while (true) {
            yield return new WaitForSeconds(0.1f);
            // Polls every 0.1 s until the lobby is active, then shows the popup once.
            if (!Singleton<LobbyController>.Instance.IsActive()) {
                continue;
            }

            Singleton<InfoPopup>.Instance.Show("Stage Clear Award", 
                $"Stage clear!!!\nYour award: {GetAwardValue()} CR.", InfoPopup.InfoType.INFO);
            break;
        }
    }

    public StageShortData GetShortData() {
        return new StageShortData {
            isCompleted = isCompleted,
            id = id
        };
    }

    public void CompleteIfCompletedEarlier() {
        if (!completedEarlier) {
            return;
        }
        
        isCompleted = true;
        foreach (var wave in waves) {
            wave.isCompleted = true;
        }
        // Expects player data to hold an entry with this id.
        Singleton<DevTestController>.Instance.playerData.stages.First(stg => stg.id == id)
            .isCompleted = true;

        // Cleared so that a second call does nothing.
        completedEarlier = false;
    }

    public void SetAsIncompleted() {
        // Records that the stage was complete before this replay, so CompleteIfCompletedEarlier
        // can restore it.
        completedEarlier = true;
        isCompleted = false;
        foreach (var wave in waves) {
            wave.isCompleted = false;
        }
        Singleton<DevTestController>.Instance.playerData.stages.First(stg => stg.id == id)
            .isCompleted = false;
    }

    public T GetPreloadedEffect<T>() where T : Effect {
        if (effectsContainer == null) {
            return null;
        }

        // Linear scan that returns the first matching child and leaves it in the container.
        for (var i = 0; i < effectsContainer.childCount; i++) {
            if (effectsContainer.GetChild(i) == null) {
                continue;
            }

            var effect = effectsContainer.GetChild(i).GetComponent<T>();
            if (IsCorrectEffect(effect, typeof(T))) {
                return effect;
            }
        }

        return null;
    }

    private bool IsCorrectEffect(Effect effect, Type effectType) {
        // Only a component whose type is exactly T qualifies; a subclass of T returned by
        // GetComponent is skipped.
        return effect != null && !effect.GetType().IsSubclassOf(effectType);
    }

    public void GetPreloadedEffectBack(Effect effect) {
        if (effectsContainer == null) {
            // Without a pool, the effect is destroyed instead of kept.
            UnityEngine.Object.Destroy(effect.gameObject);
            return;
        }

        effect.transform.SetParent(effectsContainer);
        var size = effect.GetComponent<RectTransform>().sizeDelta;
        var stageView = Singleton<StageView>.Instance.GetTrans();
        // Places the effect two sizes beyond the left and bottom edges of the stage view, out of
        // sight.
        effect.transform.position = new Vector2(
            Utilities.GetLeftEdgePosition(stageView, false) - 2.0f * size.x,
            Utilities.GetBottomEdgePosition(stageView, false) - 2.0f * size.y
        );
    }

    public void DestroyObjectsContainer() {
        // Destroys the whole pool, including the wave opponents and effects.
        UnityEngine.Object.Destroy(preloadedObjectsContainer.gameObject);
    }
}

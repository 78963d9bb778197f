/// <summary>
/// Resets runtime progress held in stage assets, either for every stage or only for the next
/// incomplete one. For each stage it clears isCompleted on the stage and on all its waves, and
/// drops each wave's preloaded opponent list. Player data is not changed here, so saved completion
/// keeps its value.
/// </summary>
public static class StageDataChangesDiscarder {
    public static void DiscardAllChanges() {
        var allStages = Singleton<DevTestController>.Instance.GetAllStages();
        foreach (var stage in allStages) {
            DiscardStageChanges(stage);
        }
    }

    private static void DiscardStageChanges(StageData stageData) {
        var stage = stageData.GetStage();
        DiscardStageChanges(stage);
    }

    private static void DiscardStageChanges(Stage stage) {
        ResetStageData(stage);
        foreach (var wave in stage.waves) {
            ResetWaveData(wave);
        }
    }

    private static void ResetStageData(Stage stage) {
        stage.isCompleted = false;
    }

    private static void ResetWaveData(Wave wave) {
        wave.isCompleted = false;
        wave.preloadedOpponentsInfos = null;
    }

    public static void DiscardChangesForActiveStage() {
        var nextStage = Singleton<DevTestController>.Instance.GetNextStage();
        if (nextStage == null) {
            return;
        }
        
        DiscardStageChanges(nextStage);
    }
}

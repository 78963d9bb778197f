/*
 * One entry in the stage selector. Initialize shows the stage name, tinted with the locked colour
 * when its id is above the next incomplete stage's, and shows "CLEAR" based on player data. A left
 * click loads the stage unless it is locked. Replaying an earlier stage first marks it incomplete
 * so its waves run again, and the loader then starts it with a fresh ship.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StageInfoController : MonoBehaviour, IPointerClickHandler {
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text completedInfoText;

    [SerializeField]
    private Color lockedStageColor;

    private Stage stage;

    public void OnPointerClick(PointerEventData ped) {
        if (ped.button != PointerEventData.InputButton.Left) {
            return;
        }

        TryToLoadStage();
    }

    public void Initialize(Stage stage) {
        this.stage = stage;
        InitializeNameText();
        InitializeCompletedInfoText();
    }

    private void InitializeNameText() {
        nameText.text = stage.name;
        nameText.GetComponent<MovingText>().Activate();

        var nextStage = Singleton<DevTestController>.Instance.GetNextStage();

        // Lock rule: with next stage id 3, stage 5 is locked, stage 3 is playable, and stage 2 is
        // a replay.
        if (nextStage != null && nextStage.id < stage.id) {
            nameText.color = lockedStageColor;
        }
    }

    private void InitializeCompletedInfoText() {
        var isCompleted = IsStageCompleted(stage);
        completedInfoText.text = isCompleted ? "CLEAR" : string.Empty;
        if (isCompleted) {
            // Completed stages are shown in bright green.
            completedInfoText.color = new Color32(0, 255, 0, 255);
        }
    }

    private bool IsStageCompleted(Stage stage) {
        // Throws if player data has no entry for this id.
        return Singleton<DevTestController>.Instance.playerData.stages
            .First(stg => stg.id == stage.id).isCompleted;
    }

    private void TryToLoadStage() {
        var nextStage = Singleton<DevTestController>.Instance.GetNextStage();

        if (nextStage != null && nextStage.id < stage.id) {
            return;
        }
        Singleton<StageSelectorView>.Instance.Hide();

        // When every stage is complete, nextStage is null and any chosen stage counts as a replay.
        if (nextStage == null || stage.id < nextStage.id) {
            stage.SetAsIncompleted();
        }

        StageLoader.LoadStage(stage, Singleton<DevTestController>.Instance.GetNewShipInstance());
    }
}

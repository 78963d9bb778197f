/*
 * Asset wrapping one Stage, which GetStage returns by reference rather than copying.
 */
using UnityEngine;

public class StageData: ScriptableObject {
    [SerializeField]
    private Stage stage;

    public Stage GetStage() {
        return stage;
    }
}

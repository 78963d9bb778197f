/*
 * Ordered list of stage assets. The next stage is the first one, in list order, that is not
 * completed. Lookups return null when nothing matches, and GetAllStages returns the live list
 * itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageDatabase : MonoBehaviour {
    [SerializeField]
    private List<StageData> stagesData;

    public Stage GetNextStage() {
        var stageData = stagesData.FirstOrDefault(sd => !sd.GetStage().isCompleted);
        return stageData != null ? stageData.GetStage() : null;
    }

    public Stage GetStageById(int id) {
        var stageData = stagesData.FirstOrDefault(sd => sd.GetStage().id == id);
        return stageData != null ? stageData.GetStage() : null;
    }

    public List<StageData> GetAllStages() {
        return stagesData;
    }

    public void AddNewStage(StageData stage) {
        stagesData.Add(stage);
    }
}

/*
 * Shows the next stage's name in the lobby's top bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpperBarController : MonoBehaviour
{
    private const string NEXT_STAGE = "NEXT STAGE: {0}";

    [SerializeField] private Text nextStageText;

    public void SetNextStageText(Stage stage)
    {
        // A null stage clears the label instead of formatting it.
        nextStageText.text = stage == null ? string.Empty : string.Format(NEXT_STAGE, stage.name);
    }
}

/*
 * Shows the player's current credits followed by " CR", refreshing the label every tenth of a
 * second once Initialize starts the polling coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CreditsIndicator : MonoBehaviour
{
    [SerializeField]
    private Text creditsValueText;

    public void Initialize()
    {
        StartCoroutine(UpdateCreditsValueCoroutine());
    }

    private IEnumerator UpdateCreditsValueCoroutine()
    {
        while (true)
        {
            creditsValueText.text = DevTestController.Instance.playerData.currentCredits + " CR";
            yield return new WaitForSeconds(0.1f);
        }
    }
}

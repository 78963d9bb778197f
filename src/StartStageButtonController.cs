/*
 * Drives the lobby's start button: it makes the button's children blink and, on click, starts the
 * next stage once a weapon is selected.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StartStageButtonController : MonoBehaviour
{
    [SerializeField] private Button startButton;

    public void Initialize()
    {
        // Old listeners are removed first, so repeated Initialize calls leave a single StartStage
        // handler.
        startButton.onClick.RemoveAllListeners();
        Utilities.AddListener(startButton, StartStage);
        StartCoroutine(BlinkStartButtonCoroutine());
    }

    private IEnumerator BlinkStartButtonCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            BlinkButton();
        }
    }

    private void BlinkButton()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Every half second each child flips its active state, so children that start in
            // opposite states alternate.
            transform.GetChild(i).gameObject.SetActive(!transform.GetChild(i).gameObject.activeSelf);
        }
    }

    public void StartStage()
    {
        // With no next stage the click does nothing.
        if (Singleton<DevTestController>.Instance.GetNextStage() == null)
        {
            return;
        }
        if (!Singleton<DevTestController>.Instance.IsWeaponSelected())
        {
            Singleton<InfoPopup>.Instance.Show("Weapon Error", "You need to select weapon before starting the stage.", InfoPopup.InfoType.ERROR);
            return;
        }
        StageLoader.LoadStage(Singleton<DevTestController>.Instance.GetNextStage(), Singleton<DevTestController>.Instance.GetNewShipInstance());
    }
}

/*
 * Checks about once per frame for P, or its joystick button, while a stage with a ship is shown,
 * and pauses the game by setting the time scale to zero. After each resume, a countdown blocks
 * further pauses for pauseLoadingTimeout seconds. Pressing P during the countdown shows a floating
 * notice with the remaining whole seconds.
 */
using System.Collections;
using UnityEngine;

public class PauseController : MonoBehaviour
{
    [SerializeField]
    private float pauseLoadingTimeout;
    private float pauseLoadingLeft;
    private FloatingText activePauseLoadingInfo;

    private void Awake()
    {
        StartCoroutine(WaitForPauseRequestCoroutine());
    }

    private IEnumerator WaitForPauseRequestCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.001f);
            if (!CanBeUsed()) continue;
            if (CanShowPauseLoadingInfo()) ShowPauseLoadingInfo();
            if (!PressedKeysGetter.IsPButtonPressed() || pauseLoadingLeft > 0) continue;
            // Waiting on ActivatePause stops this loop from handling P again until the pause has
            // ended.
            yield return StartCoroutine(ActivatePause());
        }
    }

    private bool CanBeUsed()
    {
        return Singleton<StageView>.Instance.gameObject.activeSelf &&
            Singleton<StageView>.Instance.GetActiveSpaceShip() != null;
    }

    private bool CanShowPauseLoadingInfo()
    {
        return PressedKeysGetter.IsPButtonPressed() && pauseLoadingLeft > 0;
    }

    private void ShowPauseLoadingInfo()
    {
        // The cast to int truncates, so 2.7 seconds left reads as 2.
        string message = string.Format("You need to wait {0} seconds to use pause again.", (int)pauseLoadingLeft);
        if(activePauseLoadingInfo != null)
        {
            // The previous notice is destroyed so that repeated presses replace it instead of
            // stacking copies.
            Destroy(activePauseLoadingInfo.gameObject);
        }
        activePauseLoadingInfo = Singleton<EffectSpawner>.Instance.SpawnFloatingText(
            GetInfoPosition(), "PAUSE LOADING", message, 3f);
    }

    private Vector2 GetInfoPosition()
    {
        return new Vector2(0, Utilities.GetTopEdgePosition(
            Singleton<StageView>.Instance.GetTrans()) - 40);
    }

    private IEnumerator ActivatePause()
    {
        Singleton<EffectSpawner>.Instance.SpawnFloatingText(
            GetInfoPosition(), "GAME PAUSED", "Press P to resume...", 1.2f);
        // The game freezes only after the 1.1 second wait, close to the end of the 1.2 second
        // notice.
        yield return new WaitForSeconds(1.1f);
        Time.timeScale = 0;
        yield return StartCoroutine(WaitUntilPButtonPressed());
        DeactivatePause();
    }

    private IEnumerator WaitUntilPButtonPressed()
    {
        while (true)
        {
            if (!PressedKeysGetter.IsPButtonPressed())
            {
                // Waits one frame with yield return null, which keeps running while the time scale
                // is 0. A WaitForSeconds would never complete in that state.
                yield return null;
                continue;
            }
            break;
        }
    }

    private void DeactivatePause()
    {
        Time.timeScale = 1;
        pauseLoadingLeft = pauseLoadingTimeout;
        StartCoroutine(PauseCountdownCoroutine());
    }

    private IEnumerator PauseCountdownCoroutine()
    {
        while (pauseLoadingLeft > 0)
        {
            yield return new WaitForSeconds(1f / 10);
            // Counts down in 0.1 second steps, so a 3 second timeout takes 30 ticks.
            pauseLoadingLeft -= 1f / 10;
        }
    }

    public void SetLoadingTimeout(float loadingTimeout)
    {
        pauseLoadingTimeout = loadingTimeout;
    }
}

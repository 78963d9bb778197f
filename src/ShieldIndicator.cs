using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the shield's recharge on the stage's HUD. The shield can be raised again once it is full.
/// </summary>
public class ShieldIndicator : Singleton<ShieldIndicator>
{
    [SerializeField]
    private Image shieldImage;

    private void OnEnable()
    {
        // Each stage starts with the shield ready.
        shieldImage.fillAmount = 1;
    }

    public void ActivateLoading(float timeout)
    {
        shieldImage.fillAmount = 0;
        StartCoroutine(LoadShieldCoroutine(timeout));
    }

    private IEnumerator LoadShieldCoroutine(float timeout)
    {
        while (shieldImage.fillAmount < 1.0f)
        {
            // 25 steps of 0.04 fill the image over timeout seconds, as the secondary weapon's does.
            yield return new WaitForSeconds(timeout / 25);
            shieldImage.fillAmount += 0.04f;
        }
    }

    public bool IsLoaded()
    {
        // Image clamps fillAmount at 1, so a full image compares exactly.
        return shieldImage.fillAmount == 1.0f;
    }
}

/*
 * Shows the remaining secondary weapon ammunition and a reload fill on the weapon image. Callers
 * change the ammunition count in a field, and a coroutine copies it to the text every 0.1 seconds.
 * ActivateLoading empties the image and refills it in 25 steps.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SecondaryWeaponAmountIndicator : Singleton<SecondaryWeaponAmountIndicator>
{
    [SerializeField]
    private Text amountText;
    [SerializeField]
    private Image weaponImage;
    private int amount;

    private void OnEnable()
    {
        var weapon = Singleton<DevTestController>.Instance.playerData.secondaryWeaponItem;
        // The count comes from the equipped secondary weapon, or is 0 when none is equipped.
        SetAmount(weapon == null ? 0 : weapon.amount);
        StartCoroutine(UpdateAmountCoroutine());
        ActivateIndicator();
    }

    private IEnumerator UpdateAmountCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            amountText.text = amount.ToString();
        }
    }

    public void SetAmount(int amount)
    {
        this.amount = amount;
    }

    public int GetAmount()
    {
        return amount;
    }

    public void DecrementAmount(int value)
    {
        amount -= value;
    }

    public void ActivateLoading(float timeout)
    {
        weaponImage.fillAmount = 0;
        StartCoroutine(LoadSecondaryWeaponCoroutine(timeout));
    }

    private IEnumerator LoadSecondaryWeaponCoroutine(float timeout)
    {
        // Adds 0.04 every timeout / 25 seconds, so a 2 second timeout refills in 25 steps of 0.08
        // seconds. fillAmount is clamped at 1, which lets the exact check in IsLoaded pass.
        while (weaponImage.fillAmount < 1.0f)
        {
            yield return new WaitForSeconds(timeout / 25);
            weaponImage.fillAmount += 0.04f;
        }
        weaponImage.enabled = true;
    }

    private bool IsLoaded()
    {
        return weaponImage.fillAmount == 1.0f;
    }

    public void ActivateIndicator()
    {
        weaponImage.fillAmount = 1;
        weaponImage.enabled = true;
    }

    public bool IsReadyToShoot()
    {
        // When disableSecondaryWeaponLoading is set, both loading and the ammunition count are
        // ignored, but an equipped weapon is still required.
        return Singleton<DevTestController>.Instance.playerData.secondaryWeaponItem != null &&
            (Singleton<DevTestController>.Instance.disableSecondaryWeaponLoading || 
            (IsLoaded() && amount > 0));
    }
}

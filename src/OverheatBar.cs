/*
 * Tracks primary weapon heat as the fill of a UI bar, coloured by which quarter the heat is in.
 * Callers add heat through UpdateOverheatValue, and a coroutine started on enable drains it every
 * 0.2 seconds by the active ship's cooldown value. Reaching full heat starts a forced cooldown
 * that empties the bar in 25 steps. During that cooldown IsOverheated stays true and the passive
 * drain is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OverheatBar : Singleton<OverheatBar>
{
    [SerializeField]
    private int overheatInfoTimeout;
    [SerializeField]
    private Image overheatBar;
    [SerializeField]
    private Text overheatText;
    [SerializeField]
    private List<Color> overheatLevelColors;

    private IEnumerator cooldown = null;

    private void OnEnable()
    {
        cooldown = null;
        ResetOverheatBar();
        StartCoroutine(ContinuousCooldownCoroutine());
    }

    private void ResetOverheatBar()
    {
        overheatBar.fillAmount = 0;
        overheatBar.color = overheatLevelColors[0];
    }

    private IEnumerator ContinuousCooldownCoroutine()
    {
        // The value is negated so that the same UpdateOverheatValue call lowers the heat. A ship
        // value of 2 lowers the fill by 0.02 on each tick.
        int continuousCooldownCycleValue =
            -Singleton<StageView>.Instance.GetActiveSpaceShip().ship.continuousCooldownCycleValue;
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            if (IsOverheated()) continue;
            UpdateOverheatValue(continuousCooldownCycleValue);
        }
    }

    public void UpdateOverheatValue(int value)
    {
        if (value == 0) return;
        overheatBar.fillAmount += value / 100f;
        // The colour is left unchanged at full heat. Below full, fill / 0.25 picks the colour
        // index: a fill of 0.6 uses the third colour, so the list needs at least four entries.
        if (overheatBar.fillAmount < 1f) overheatBar.color = GetCurrentLevelColor();
        if (IsOverheated())
        {
            StartCooldown();
        }
    }

    private Color GetCurrentLevelColor()
    {
        return overheatLevelColors[(int)(overheatBar.fillAmount / 0.25f)];
    }

    public bool IsOverheated()
    {
        // Image.fillAmount is clamped to 0..1, so an overshoot such as 0.95 + 0.1 lands exactly on
        // 1.
        return cooldown != null || overheatBar.fillAmount == 1f;
    }

    private void StartCooldown()
    {
        cooldown = CooldownCoroutine();
        StartCoroutine(cooldown);
        StartCoroutine(ShowOverheatInfo());
    }

    private IEnumerator CooldownCoroutine()
    {
        // The ship's time is divided by the perk factor. With a time of 5 and a factor of 1, steps
        // of 0.04 run every 0.2 seconds, and the bar empties in about 5 seconds.
        float cooldownTime = Singleton<StageView>.Instance.GetActiveSpaceShip().ship.cooldownTime / 
            Singleton<DevTestController>.Instance.playerData.activePerks.primaryWeaponCooldownPerk;
        while (overheatBar.fillAmount > 0f)
        {
            yield return new WaitForSeconds(cooldownTime / 25);
            overheatBar.fillAmount -= 0.04f;
        }
        cooldown = null;
    }

    private IEnumerator ShowOverheatInfo()
    {
        overheatText.gameObject.SetActive(true);
        yield return new WaitForSeconds(overheatInfoTimeout);
        overheatText.gameObject.SetActive(false);
    }
}

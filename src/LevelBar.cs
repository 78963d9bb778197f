/*
 * Polls the player's data every 0.1 s to show the current level and the XP progress within it, and
 * promotes the player when the bar fills. Progress is the XP earned since the previous level's
 * condition, divided by the span up to the current level's condition, both read from a LevelData
 * asset. On a level-up it plays a pulsing text animation, raises the level past every condition
 * already met, unlocks ship slots and saves.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LevelBar : MonoBehaviour
{
    [SerializeField]
    private Image progressBar;
    [SerializeField]
    private Text levelNoText;
    [SerializeField]
    private LevelData levelData;

    [Header("Level Up")]
    [SerializeField]
    private Text levelUpText;

    [SerializeField]
    private float levelUpTimeout;

    private Vector2 initialScale;

    private void Awake()
    {
        // The scale set in the scene is the full size the pulse returns to.
        initialScale = levelUpText.rectTransform.localScale;
    }

    private void OnEnable()
    {
        // Coroutines stop when the object is disabled, so each enable resets the text and restarts
        // polling.
        ResetLevelUpText();
        StartCoroutine(UpdateBarCoroutine());
    }

    private IEnumerator UpdateBarCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            UpdateBar(DevTestController.Instance.playerData);
        }
    }

    private void UpdateBar(PlayerData playerData)
    {
        levelNoText.text = playerData.currentLevel.ToString();
        // fillAmount is clamped to 0..1, so any ratio of 1 or more reads back as exactly 1.
        // Example: level 3, conditions 2:100, 3:300, 250 XP gives (250−100)/(300−100) = 0.75.
        progressBar.fillAmount = GetCurrentXP(playerData) / GetCondition(playerData);
        if (progressBar.fillAmount == 1.0f)
        {
            SetNewLevel(playerData);
        }
    }

    private float GetCurrentXP(PlayerData playerData)
    {
        // Level 1 has no previous condition, so all XP counts toward it.
        return playerData.currentLevel != 1 ? playerData.currentXP - levelData.GetCondition(playerData.currentLevel - 1) : playerData.currentXP;
    }

    private float GetCondition(PlayerData playerData)
    {
        // At level 1 the span is the whole level-1 condition, so condition 100 with 40 XP fills
        // 0.4.
        return playerData.currentLevel != 1 ? levelData.GetCondition(playerData.currentLevel) - levelData.GetCondition(playerData.currentLevel - 1) : levelData.GetCondition(playerData.currentLevel);
    }

    private void SetNewLevel(PlayerData playerData)
    {
        // At the highest defined level a full bar changes nothing, and since polling goes on, this
        // check repeats every tick.
        if (!LevelHigherThanCurrentExists(playerData))
        {
            return;
        }
        ShowLevelUpText();
        // The Where filter is evaluated lazily against the level as it rises, and each met
        // condition adds one level. Example: at level 2 with 350 XP and conditions 2:100, 3:300,
        // 4:500, levels 2 and 3 are met, giving level 4.
        foreach (LevelData.Level level in levelData.levels.Where(lvl => lvl.no >= playerData.currentLevel))
        {
            if (level.condition <= playerData.currentXP)
            {
                playerData.currentLevel++;
            }
        }
        // The slots of the new level are unlocked and the level is saved at once.
        Singleton<SpaceShipSlotsController>.Instance.TryToUnlockSlots();
        DevTestController.Instance.SaveActive();
    }

    private bool LevelHigherThanCurrentExists(PlayerData playerData)
    {
        return levelData.levels.Any(lvl => lvl.no > playerData.currentLevel);
    }

    private void ShowLevelUpText()
    {
        levelUpText.gameObject.SetActive(true);
        RectTransform trans = levelUpText.rectTransform;
        // Each tick changes the scale by 1% of the starting x scale.
        float step = trans.localScale.x / 100.0f;
        StartCoroutine(AnimateLevelUpTextCoroutine(trans, step));
    }

    private IEnumerator AnimateLevelUpTextCoroutine(RectTransform trans, float scaleStep)
    {
        float timeout = 0.0f;
        while (timeout < levelUpTimeout)
        {
            yield return new WaitForSeconds(0.01f);
            // Time is counted in fixed 0.01 s increments per tick, not measured.
            timeout += 0.01f;
            RescaleLevelUpText(trans, ref scaleStep);
        }        
        levelUpText.gameObject.SetActive(false);
    }

    private void RescaleLevelUpText(RectTransform trans, ref float scaleStep)
    {
        // The step flips sign at half or full initial size; starting at full size, the first tick
        // flips it negative, so the text shrinks first and then pulses between those scales.
        if (trans.localScale.x <= 0.5f * initialScale.x || trans.localScale.x >= initialScale.x)
        {
            scaleStep = scaleStep * -1.0f;
        }
        trans.localScale += new Vector3(scaleStep, scaleStep, 0.0f);
    }

    private void ResetLevelUpText()
    {
        levelUpText.rectTransform.localScale = initialScale;
        levelUpText.gameObject.SetActive(false);
    }
}

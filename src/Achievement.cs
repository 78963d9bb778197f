using System;
using UnityEngine;

/// <summary>
/// A goal on one of the player's statistics, met when the statistic compares with conditionValue by
/// operatorType. It is saved in PlayerData; the statistic is read from the active player data.
/// </summary>
[Serializable]
public class Achievement
{
    public string title;
    public string message;
    public ConditionType conditionType;
    public OperatorType operatorType;
    /// <summary>
    /// The target: accuracy in percent, play time in seconds, the others as counted.
    /// </summary>
    public float conditionValue;
    public TrophyColor trophyColor;

    public bool IsCompleted()
    {
        float current = GetCurrentConditionValue();
        switch (operatorType)
        {
            case OperatorType.AT_LEAST:
                return current >= conditionValue;
            case OperatorType.AT_MOST:
                return current <= conditionValue;
            case OperatorType.EXACTLY:
                return current == conditionValue;
            case OperatorType.HIGHER_THAN:
                return current > conditionValue;
            case OperatorType.LOWER_THAN:
                return current < conditionValue;
            default:
                throw new IndexOutOfRangeException("Unrecognized operator type.");
        }
    }

    private float GetCurrentConditionValue()
    {
        PlayerData playerData = Singleton<DevTestController>.Instance.playerData;
        switch (conditionType)
        {
            case ConditionType.PRIMARY_WEAPON_SHOTS:
                return playerData.primaryWeaponBulletsShot;
            case ConditionType.SECONDARY_WEAPON_SHOTS:
                return playerData.secondaryWeaponBulletsShot;
            case ConditionType.ACCURACY:
                return playerData.GetAccuracy() * 100;
            case ConditionType.PLAY_TIME:
                return (float)playerData.playTime.TotalSeconds;
            case ConditionType.TIMES_DEAD:
                return playerData.timesDead;
            case ConditionType.STAGES_COMPLETED:
                return playerData.stagesCompleted;
            case ConditionType.OPPONENTS_KILLED:
                return playerData.opponentsKilled;
            case ConditionType.BOSSES_KILLED:
                return playerData.bossesKilled;
            case ConditionType.ASTEROIDS_DESTROYED:
                return playerData.asteroidsDestroyed;
            case ConditionType.CREDITS:
                return playerData.currentCredits;
            default:
                throw new IndexOutOfRangeException("Unrecognized condition type.");
        }
    }

    /// <summary>
    /// The current value as the stats view shows it: "45.7 %" for accuracy, "01:05:09" for play
    /// time, "3/10" for stages completed.
    /// </summary>
    public string GetFormattedCurrentConditionValue()
    {
        PlayerData playerData = Singleton<DevTestController>.Instance.playerData;
        switch (conditionType)
        {
            case ConditionType.ACCURACY:
                return (playerData.GetAccuracy() * 100).ToString("0.0") + " %";
            case ConditionType.PLAY_TIME:
                return playerData.GetPlayTime();
            case ConditionType.STAGES_COMPLETED:
                return playerData.stagesCompleted + "/" + playerData.stagesCount;
            case ConditionType.CREDITS:
                return playerData.currentCredits + " CR";
            default:
                return GetCurrentConditionValue().ToString();
        }
    }

    /// <summary>
    /// How far the value has come toward the target, 0 to 100. A value that must stay low, or an
    /// exact target already passed, has no way to go and gives 0.
    /// </summary>
    public int GetCompletionPercentValue()
    {
        if (IsCompleted())
        {
            return 100;
        }
        float current = GetCurrentConditionValue();
        if (operatorType == OperatorType.AT_MOST || operatorType == OperatorType.LOWER_THAN || current > conditionValue)
        {
            return 0;
        }
        // Only HIGHER_THAN can stand on its target unmet, which shows as 99.
        return current < conditionValue ? (int)(current / conditionValue * 100) : 99;
    }

    public Color GetTrophyColor()
    {
        switch (trophyColor)
        {
            case TrophyColor.BRONZE:
                return new Color32(205, 127, 50, 255);
            case TrophyColor.SILVER:
                return new Color32(192, 192, 192, 255);
            case TrophyColor.GOLD:
                return new Color32(255, 215, 0, 255);
            default:
                throw new IndexOutOfRangeException("Unrecognized trophy color.");
        }
    }
}

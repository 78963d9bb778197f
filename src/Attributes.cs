using System;
using UnityEngine;

// Field attributes. Their drawers belong to the Unity editor; in the game only the two dev
// actions below do anything.

/// <summary>
/// Shows an enum field as a set of flags.
/// </summary>
public class BitMaskAttribute : PropertyAttribute
{
    public BitMaskAttribute(Type enumType) { }
}

/// <summary>
/// Shows a field of the given type with a label in front.
/// </summary>
public class LabelFieldAttribute : PropertyAttribute
{
    public LabelFieldAttribute(Type type, string label) { }
}

public class OpponentMovementSettingsAttribute : PropertyAttribute { }

public class ActiveSaveSlotAttribute : PropertyAttribute { }

public class PlayerDataAttribute : PropertyAttribute { }

public class GameControllerAttribute : PropertyAttribute { }

/// <summary>
/// Ends the wave being played by killing all of its opponents.
/// </summary>
public class FinishWaveAttribute : PropertyAttribute
{
    public Action finishWaveAction = () => StageView.Instance.KillAllOpponents();
}

public class SkipGameLoadingAttribute : PropertyAttribute { }

public class StartStageAttribute : PropertyAttribute { }

/// <summary>
/// Gives the player amount credits. CreditsIndicator picks the new value up by itself.
/// </summary>
public class CreditsShowerAttribute : PropertyAttribute
{
    public int amount;

    public void AddCredits()
    {
        DevTestController.Instance.playerData.IncreaseCreditsAccount(amount);
    }
}

public class PlayerLevelAttribute : PropertyAttribute { }

public class TakeScreenshotAttribute : PropertyAttribute { }

public class HepkoEventAttribute : PropertyAttribute { }

public class SlowMotionAttribute : PropertyAttribute { }

public class CameraShakeAttribute : PropertyAttribute { }

public class AsteroidRainAttribute : PropertyAttribute { }

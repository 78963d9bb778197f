using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Removes every effect left on the stage when the player goes back to the lobby.
/// </summary>
public static class EffectCleaner
{
    private static List<Type> effectTypes;

    /// <summary>
    /// Effect itself is in the list too, since plain effects such as the shield and the safe zone
    /// use it directly.
    /// </summary>
    public static void InitializeListOfTypes()
    {
        effectTypes = typeof(Effect).Assembly.GetTypes().Where(type => typeof(Effect).IsAssignableFrom(type)).ToList();
    }

    public static void CleanAllEffects()
    {
        foreach (var type in effectTypes)
            Singleton<StageView>.Instance.Clear(type);
    }
}

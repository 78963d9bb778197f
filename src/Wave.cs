/*
 * Holds one wave's settings, set in the Inspector: opponent designs, an optional track, drop
 * chances, an event script and asteroid rain generators. preloadedOpponentsInfos is not serialized
 * and has to be filled before the frozen or unfrozen queries run. Those two queries split the
 * entries on the design's freezeAtStart flag, so between them they return every entry.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Pairs prepared opponent creation infos with the design they are placed by.
/// </summary>
public class PreloadedOpponentsInfo
{
    public List<OpponentCreationInfo> preloadedOpponents;
    public OpponentDesign design;
}

[System.Serializable]
public class Wave
{
    public bool isCompleted;

    [Header("Safe Zone")]
    public bool safeZoneEnabled;
    public Vector2 safeZonePosition;

    [Header("Put only if you want to force track change")]
    public AudioClip track;

    [Header("Opponent Designs")]
    public List<OpponentDesign> designs;

    [Header("Item Drop Chance Percent")]
    public DropChance dropChance;

    [Header("Wave events (Python Script)")]
    public PythonScript eventScript;

    [Header("Asteroid Rain Generators")]
    public List<AsteroidRainGenerator> asteroidRainGenerators;

    [System.NonSerialized]
    public List<PreloadedOpponentsInfo> preloadedOpponentsInfos;

    public void ExecuteEventScript()
    {
        // The event script is optional. Waves without one do nothing here.
        if (eventScript == null)
            return;
        eventScript.Execute();
    }

    public List<PreloadedOpponentsInfo> GetFrozenOpponentsInfo()
    {
        // A new filtered list is built on each call.
        return preloadedOpponentsInfos.Where(poi => poi.design.freezeAtStart).ToList();
    }

    public List<PreloadedOpponentsInfo> GetUnfrozenOpponentsInfo()
    {
        return preloadedOpponentsInfos.Where(poi => !poi.design.freezeAtStart).ToList();
    }

    public void GenerateAsteroidRains()
    {
        // Each generator runs once, in list order.
        foreach (var generator in asteroidRainGenerators)
            generator.Generate();
    }
}

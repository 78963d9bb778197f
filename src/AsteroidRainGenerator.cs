using System;
using System.Collections.Generic;

/// <summary>
/// A set of asteroids that a wave sends in at once. Their positions are local to the stage
/// container, so asteroids placed beyond an edge fly in from there.
/// </summary>
[Serializable]
public class AsteroidRainGenerator
{
    public List<AsteroidInfo> asteroids;

    public void Generate()
    {
        foreach (var asteroid in asteroids)
            Singleton<EffectSpawner>.Instance.SpawnAsteroid(asteroid);
    }
}

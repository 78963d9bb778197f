using System;

/// <summary>
/// The dev inspector's asteroid rain settings. Nothing reads them in the game itself.
/// </summary>
[Serializable]
public class AsteroidRainData
{
}

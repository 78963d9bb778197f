/*
 * Serializable per-tier chances that DropSystem rolls against; a zero switches that tier off.
 */
using System;

[Serializable]
public class DropChance
{
    public int lowLevelChance;
    public int mediumLevelChance;
    public int highLevelChance;
}

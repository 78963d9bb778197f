/*
 * ScriptableObject asset that stores one OpponentMovementSettings template.
 */
using UnityEngine;

public class OpponentMovementSettingsData : ScriptableObject
{
    [OpponentMovementSettingsAttribute]
    public OpponentMovementSettings settings;
}

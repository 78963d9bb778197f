/*
 * Declares the game's shared enumerations: shot directions, item and perk kinds, comparison
 * operators, ship and opponent kinds, spawn sides, movement and formation patterns, explosion and
 * effect kinds, drop levels, trophy colors and condition types.
 */
using UnityEngine;

/// <summary>
/// Each value is a separate bit, spaced by factors of 16, so directions combine with |; for
/// example, UP | LEFT is 4097.
/// </summary>
[System.Flags]
public enum ShotDirection : int
{
    UP = 1,
    DOWN = 16,
    DIAGONAL = 256,
    LEFT = 4096,
    RIGHT = 65536
}

public enum ItemType : int
{
    PRIMARY_WEAPON,
    SECONDARY_WEAPON,
    PERK
}

public enum OperatorType : int
{
    AT_LEAST,
    AT_MOST,
    EXACTLY,
    HIGHER_THAN,
    LOWER_THAN
}

public enum SpaceShipType : int
{
    RED_FIGHTER,
    SMALL_FIGHTER,
    BLUE_FIGHTER,
    LIGHT_FIGHTER,
    GLOSSY_FIGHTER
}

public enum OpponentType : int
{
    OVAL_ALIEN,
    VERDOREX,
    PETADEATH,
    TRIBASE,
    F5,
    ORANGE_SCOUT,
    GREEN_CANNON,
    RD,
    ALIEN_MOTHERSHIP,
    ALIEN_CHILD,
    BLUE_LAZOR,
    GREEN_SCOUT,
    ORANGE_MOTHERSHIP,
    SPACE_LOBSTER,
    SPIKER
}

public enum OpponentSpawnSide
{
    NONE,
    LEFT,
    RIGHT,
    TOP,
    BOTTOM
}

/// <summary>
/// Values rise from bronze to gold, so comparing the numbers orders the colors by rank.
/// </summary>
public enum TrophyColor : int
{
    BRONZE = 0,
    SILVER = 1,
    GOLD = 2
}

/// <summary>
/// Keys held together combine as bits, so UP | RIGHT is 4097, and testing for one key uses &amp;
/// with its value.
/// </summary>
[System.Flags]
public enum MovementKeys : int
{
    UP = 1,
    DOWN = 16,
    LEFT = 256,
    RIGHT = 4096
}

public enum OpponentMovementType : int
{
    HORIZONTAL = 0,
    VERTICAL = 1,
    SAWTOOTH_HOR = 2,
    SAWTOOTH_VER = 3,
    CIRCLE = 4,
    SANDGLASS = 5,
    SPACE_SHIP_TRACKING = 6,
    SURPRISE = 7,
    TELEPORT = 8,
    SQUARE = 9
}

public enum OpponentDesignType : int
{
    GRID = 0,
    SINGLE = 1,
    STATIC_GRID = 2,
    CIRCLE = 3
}

public enum ExplosionType : int
{
    NORMAL, GIANT, SHATTER, FRAG
}

public enum PreloadedEffectType : int
{
    EXPLOSION,
    GIANT_EXPLOSION,
    ASTEROID,
    SHATTER_EXPLOSION,
    FRAG_EXPLOSION
}

public enum DropLevel : int
{
    LOW, MEDIUM, HIGH
}

public enum ConditionType : int
{
    PRIMARY_WEAPON_SHOTS,
    SECONDARY_WEAPON_SHOTS,
    ACCURACY,
    PLAY_TIME,
    TIMES_DEAD,
    STAGES_COMPLETED,
    OPPONENTS_KILLED,
    BOSSES_KILLED,
    ASTEROIDS_DESTROYED,
    CREDITS
}

public enum PerkType
{
    MONEY,
    PRIMARY_WEAPON_COOLDOWN,
    SECONDARY_WEAPON_COOLDOWN,
    MOVEMENT,
    DROPPED_ITEM_MAGNET,
    SHIELD_LOADING,
    SHIELD_DURATION
}

public enum HepkoEventBlurLevel : int
{
    NORMAL, HIGH, VERY_HIGH
}

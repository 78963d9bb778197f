/*
 * Keeps the player's perk modifiers. Each float is a factor that starts at 1, so it changes
 * nothing until a perk arrives. The magnet perk is an integer level that starts at 0. UpdatePerk
 * folds each newly gained perk into the matching field.
 */
using System;

[Serializable]
public class ActivePerks
{
	public float moneyPerk;
    public float primaryWeaponCooldownPerk;
    public float secondaryWeaponCooldownPerk;
    public float shipMovementPerk;
    public int droppedItemMagnetPerk;
    public float shieldLoadingDurationPerk;
    public float shieldDurationPerk;

    public ActivePerks()
    {
        moneyPerk = 1f;
        primaryWeaponCooldownPerk = 1f;
        secondaryWeaponCooldownPerk = 1f;
        shipMovementPerk = 1f;
        droppedItemMagnetPerk = 0;
        shieldLoadingDurationPerk = 1f;
        shieldDurationPerk = 1f;
    }

    /// <summary>
    /// Factors compound, so two MONEY perks of 1.5 give 1 × 1.5 × 1.5 = 2.25. The magnet value
    /// replaces the old one, and the cast truncates, so 2.9 becomes 2. A type without a case
    /// throws.
    /// </summary>
    public void UpdatePerk(PerkType type, float perkValue)
    {
        switch(type)
        {
        case PerkType.MONEY:
            moneyPerk *= perkValue;
            break;
        case PerkType.MOVEMENT:
            shipMovementPerk *= perkValue;
            break;
        case PerkType.PRIMARY_WEAPON_COOLDOWN:
            primaryWeaponCooldownPerk *= perkValue;
            break;
        case PerkType.SECONDARY_WEAPON_COOLDOWN:
            secondaryWeaponCooldownPerk *= perkValue;
            break;
        case PerkType.DROPPED_ITEM_MAGNET:
            droppedItemMagnetPerk = (int)perkValue;
            break;
        case PerkType.SHIELD_LOADING:
            shieldLoadingDurationPerk *= perkValue;
            break;
        case PerkType.SHIELD_DURATION:
            shieldDurationPerk *= perkValue;
            break;
        default:
            throw new IndexOutOfRangeException("Unrecognized perk type.");
        }
    }
}

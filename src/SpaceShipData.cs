/*
 * Holds ship stats as a serializable value, plus a ScriptableObject asset that contains one set.
 * GetCopy returns a new SpaceShip with every field copied, so edits to the copy leave the asset's
 * stats unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class SpaceShip {
    public string name;
    public int condition;
    public float moveUpSpeed;
    public float moveDownSpeed;
    public float moveLRSpeed;
    public int cooldownTime;
    public int continuousCooldownCycleValue;
    public int price;

    public static SpaceShip Copy(SpaceShip ship) {
        return new SpaceShip {
            name = ship.name,
            condition = ship.condition,
            moveUpSpeed = ship.moveUpSpeed,
            moveLRSpeed = ship.moveLRSpeed,
            moveDownSpeed = ship.moveDownSpeed,
            cooldownTime = ship.cooldownTime,
            continuousCooldownCycleValue = ship.continuousCooldownCycleValue,
            price = ship.price
        };
    }

    public string GetPrice() {
        // For example, a price of 1500 gives "1500 CR".
        return $"{price} CR";
    }
}

public class SpaceShipData : ScriptableObject {
    [SerializeField]
    public SpaceShip ship;

    public SpaceShip GetCopy() {
        return SpaceShip.Copy(ship);
    }

}

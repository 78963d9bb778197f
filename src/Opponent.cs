/*
 * Describes one enemy's combat stats (hits to kill, speed, shot wait range, XP, overheating) and
 * supplies static helpers that decide whether a ship lies in a given firing direction. A direction
 * is turned into an angle, shifted and wrapped, then turned back into a direction by 45-degree
 * segment. That direction is checked with per-direction tests that pair a band check from
 * Utilities with a position comparison. Overheating is a countdown: UpdateOverheatTimeLeft drains
 * it, IsOverheated reports it for continuous fire, and CooldownCoroutine refills it.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Opponent {
	public string name;
	public bool shootingDisabled;
    public int hitsToKill;
	public int hitsToKillRemaining;
	public float speed;
	public float minWaitTimeToShoot;
	public float maxWaitTimeToShoot;
	public int XPGained;

    public bool continuousFire;
    public float overheatTime;
    public float overheatTimeLeft;
    public float cooldownTime;
    public bool stealthMode;

    public Opponent()
    {

    }

    /// <summary>
    /// Builds a separate instance field by field, so the copy's counters, such as
    /// hitsToKillRemaining and overheatTimeLeft, can change without touching the source.
    /// </summary>
    public static Opponent Copy(Opponent opp)
    {
        return new Opponent()
        {
            name = opp.name,
            shootingDisabled = opp.shootingDisabled,
            hitsToKill = opp.hitsToKill,
            hitsToKillRemaining = opp.hitsToKillRemaining,
            speed = opp.speed,
            minWaitTimeToShoot = opp.minWaitTimeToShoot,
            maxWaitTimeToShoot = opp.maxWaitTimeToShoot,
            XPGained = opp.XPGained,
            continuousFire = opp.continuousFire,
            overheatTime = opp.overheatTime,
            overheatTimeLeft = opp.overheatTimeLeft,
            cooldownTime = opp.cooldownTime,
            stealthMode = opp.stealthMode
        };
    }

    // Helper functions

    public static bool IsShipInRange(RectTransform shipTrans, RectTransform trans, ShotDirection direction, float angleDelta)
    {
        // Angles run counterclockwise from UP = 0 (LEFT 90, DOWN 180, RIGHT 270). One wrap brings
        // sums in [-360, 720) into [0, 360), so LEFT + 300 = 390 becomes 30, which is segment 0,
        // UP. A sum of 720 or more stays at 360 or above, and GetDirectionByAngle throws.
        float angle = GetAngleByDirection(direction) + angleDelta;

        if(angle >= 360f)
        {
            angle -= 360f;
        }
        else if (angle < 0f)
        {
            angle += 360f;
        }

        return IsShipInRange(shipTrans, trans, angle);
    }

    /// <summary>
    /// Cardinal directions get their own test. Every combined value from GetDirectionByAngle
    /// carries the DIAGONAL flag and goes to the diagonal test.
    /// </summary>
    public static bool IsShipInRange(RectTransform shipTrans, RectTransform trans, float angle)
    {
        ShotDirection dir = GetDirectionByAngle(angle);

        switch(dir)
        {
            case ShotDirection.UP:
                return IsShipInUpRange(shipTrans, trans);

            case ShotDirection.DOWN:
                return IsShipInDownRange(shipTrans, trans);

            case ShotDirection.LEFT:
                return IsShipInLeftRange(shipTrans, trans);

            case ShotDirection.RIGHT:
                return IsShipInRightRange(shipTrans, trans);

            default:
                return IsShipInDiagonalRange(shipTrans, trans, dir);
        }
    }

    /// <summary>
    /// Each single-direction test passes the ship's width (up/down) or height (left/right) to a
    /// Utilities band check, then compares positions strictly. So a ship at exactly the same y is
    /// in neither the up nor the down range.
    /// </summary>
    private static bool IsShipInUpRange(RectTransform shipTrans, RectTransform trans)
    {
        return Utilities.IsInsideHorizontalRange(shipTrans, trans, shipTrans.rect.width) &&
                        shipTrans.position.y > trans.position.y;
    }

    private static bool IsShipInDownRange(RectTransform shipTrans, RectTransform trans)
    {
        return Utilities.IsInsideHorizontalRange(shipTrans, trans, shipTrans.rect.width) &&
                        shipTrans.position.y < trans.position.y;
    }

    private static bool IsShipInLeftRange(RectTransform shipTrans, RectTransform trans)
    {
        return Utilities.IsInsideVerticalRange(shipTrans, trans, shipTrans.rect.height) &&
                        shipTrans.position.x < trans.position.x;
    }

    private static bool IsShipInRightRange(RectTransform shipTrans, RectTransform trans)
    {
        return Utilities.IsInsideVerticalRange(shipTrans, trans, shipTrans.rect.height) &&
                        shipTrans.position.x > trans.position.x;
    }

    private static bool IsShipInDiagonalRange(RectTransform shipTrans, RectTransform trans, ShotDirection direction)
    {
        if((direction & ShotDirection.DIAGONAL) == 0)
        {
            throw new IndexOutOfRangeException("Unrecognized shot direction type.");
        }

        // res starts true and every set cardinal flag must also pass, so UP|DIAGONAL|LEFT needs
        // both IsShipInUpRange and IsShipInLeftRange. A value with DIAGONAL and no cardinal flag
        // yields true.
        bool res = true;

        if((direction & ShotDirection.UP) != 0)
        {
            res = IsShipInUpRange(shipTrans, trans);
        }
        
        if((direction & ShotDirection.DOWN) != 0)
        {
            res = res && IsShipInDownRange(shipTrans, trans);
        }
        
        if((direction & ShotDirection.LEFT) != 0)
        {
            res = res && IsShipInLeftRange(shipTrans, trans);
        }
        
        if((direction & ShotDirection.RIGHT) != 0)
        {
            res = res && IsShipInRightRange(shipTrans, trans);
        }

        return res;
    }

    public static ShotDirection GetDirectionByAngle(float angle)
    {
        // The cast applies to angle before the division, so fractions are dropped: 89.9 gives 89 /
        // 45 = 1, the up-left segment. Valid input runs from 0 up to below 360. An input of 360
        // gives 8 and throws, while a negative value above -45 still truncates to segment 0.
        int segment =  (int)angle / 45;
        
        switch(segment)
        {
            case 0:
                return ShotDirection.UP;

            case 1:
                return ShotDirection.UP | ShotDirection.DIAGONAL | ShotDirection.LEFT;

            case 2:
                return ShotDirection.LEFT;

            case 3:
                return ShotDirection.DOWN | ShotDirection.DIAGONAL | ShotDirection.LEFT;

            case 4:
                return ShotDirection.DOWN;

            case 5:
                return ShotDirection.DOWN | ShotDirection.DIAGONAL | ShotDirection.RIGHT;

            case 6:
                return ShotDirection.RIGHT;

            case 7:
                return ShotDirection.UP | ShotDirection.DIAGONAL | ShotDirection.RIGHT;

            default:
                throw new IndexOutOfRangeException("Unsupported angle value.");
        }        
    }

    public static float GetAngleByDirection(ShotDirection direction)
    {
        // Exact matches only; any other flag combination, including one with extra bits, throws.
        if(direction == ShotDirection.DOWN)
        {
            return 180f;
        }
        if(direction == ShotDirection.LEFT)
        {
            return 90f;
        }
        if(direction == ShotDirection.RIGHT)
        {
            return 270f;
        }
        if(direction == ShotDirection.UP)
        {
            return 0f;
        }
        if(direction == (ShotDirection.DOWN | ShotDirection.DIAGONAL | ShotDirection.LEFT))
        {
            return 135f;
        }
        if(direction == (ShotDirection.DOWN | ShotDirection.DIAGONAL | ShotDirection.RIGHT))
        {
            return 225f;
        }
        if(direction == (ShotDirection.UP | ShotDirection.DIAGONAL | ShotDirection.LEFT))
        {
            return 45f;
        }
        if(direction == (ShotDirection.UP | ShotDirection.DIAGONAL | ShotDirection.RIGHT))
        {
            return 315f;
        }

        throw new Exception("Unrecognized shot direction type.");
    }

    // Overheat functions

    public void UpdateOverheatTimeLeft(float time)
    {
        // Time is subtracted with no floor, so the value may go negative; IsOverheated treats
        // anything at or below 0 as overheated.
        overheatTimeLeft -= time;
    }

    /// <summary>
    /// Runs only when started as a Unity coroutine; after cooldownTime seconds it refills
    /// overheatTimeLeft to the full overheatTime.
    /// </summary>
    public IEnumerator CooldownCoroutine()
    {
        yield return new WaitForSeconds(cooldownTime);
        overheatTimeLeft = overheatTime;
    }

    public bool IsOverheated()
    {
        // Opponents without continuousFire never overheat, whatever the counter holds.
        return continuousFire && overheatTimeLeft <= 0;
    }
}

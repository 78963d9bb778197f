/*
 * Implements each opponent movement pattern as a step function and hands out the right one by
 * type. A step receives the opponent's transform, a speed added to the position as-is (a distance
 * per call), and the opponent's settings. Those settings hold direction flags, remaining leg
 * lengths and timers that carry state from call to call. Border bounces and wrapping to the
 * opposite side go through the StageView singleton. Tracking uses SpaceShipTrackingUtilities for
 * the shortest wrapped route.
 */
using System;
using UnityEngine;
public static class OpponentMovementActions
{
    // Delegates
    public delegate void MovementAction(RectTransform trans, float speed, ref OpponentMovementSettings settings);

    /// <summary>
    /// A type without a case throws.
    /// </summary>
    public static MovementAction GetActionByType(OpponentMovementType type)
    {
        switch(type)
        {
            case OpponentMovementType.HORIZONTAL:
                return MoveHorizontallyFromEdgeToEdge;
            case OpponentMovementType.VERTICAL:
                return MoveVerticallyFromEdgeToEdge;
            case OpponentMovementType.SAWTOOTH_HOR:
                return MoveHorizontallyThroughSawToothTrailFromEdgeToEdge;
            case OpponentMovementType.SAWTOOTH_VER:
                return MoveVerticallyThroughSawToothTrailFromEdgeToEdge;
            case OpponentMovementType.CIRCLE:
                return MoveThroughCircleTrail;
            case OpponentMovementType.SANDGLASS:
                return MoveThroughSandglassTrail;
            case OpponentMovementType.SPACE_SHIP_TRACKING:
                return MoveToSpaceShip;
            case OpponentMovementType.SURPRISE:
                return MoveSurprisingly;
            case OpponentMovementType.TELEPORT:
                return TeleportToRandomPlace;
            case OpponentMovementType.SQUARE:
                return MoveThroughSquareTrail;
            default:
                throw new IndexOutOfRangeException("Unrecognized movement type.");
        }
    }

    public static void MoveHorizontallyFromEdgeToEdge(RectTransform trans, float speed, ref OpponentMovementSettings settings)
    {
        // Moves one speed step along x. With borderlessMovement the stage wraps the opponent to
        // the opposite side; otherwise it bounces at the stage edges.
        trans.position += new Vector3(settings.moveLeft ? -speed : speed, 0f, 0f);

        if(settings.borderlessMovement)
        {
            Singleton<StageView>.Instance.MoveOnTheOtherSideIfNecessary(trans, 0f);
        }
        else
        {
            CheckIfObjectGainedViewBorderH(trans, ref settings);
        }
    }

    /// <summary>
    /// The stage reports 0 for no border; the code turns 1 into rightward and 2 into leftward
    /// movement. Flipping only while the current direction still points at that border keeps an
    /// opponent that has already turned from being flipped back while it still touches the edge.
    /// </summary>
    private static void CheckIfObjectGainedViewBorderH(RectTransform trans, ref OpponentMovementSettings settings)
    {
        int val = Singleton<StageView>.Instance.IsOnHorizontalStageBorder(trans);

        if(val == 0) return;
        else if(val == 1 && settings.moveLeft) settings.moveLeft = false;
        else if(val == 2 && !settings.moveLeft) settings.moveLeft = true;
    }

    public static void MoveVerticallyFromEdgeToEdge(RectTransform trans, float speed, ref OpponentMovementSettings settings)
    {
        trans.position += new Vector3(0f, settings.moveBottom ? -speed : speed, 0f);

        if(settings.borderlessMovement)
        {
            Singleton<StageView>.Instance.MoveOnTheOtherSideIfNecessary(trans, 0f);
        }
        else
        {
            CheckIfObjectGainedViewBorderV(trans, ref settings);
        }
    }

    private static void CheckIfObjectGainedViewBorderV(RectTransform trans, ref OpponentMovementSettings settings)
    {
        int val = Singleton<StageView>.Instance.IsOnVerticalStageBorder(trans);

        if(val == 0) return;
        else if(val == 1 && settings.moveBottom) settings.moveBottom = false;
        else if(val == 2 && !settings.moveBottom) settings.moveBottom = true;
    }

    public static void MoveHorizontallyThroughSawToothTrailFromEdgeToEdge(RectTransform trans, float speed, ref OpponentMovementSettings settings)
    {
        // Moves diagonally: x follows moveLeft and y follows moveSawToothTop. Each call takes
        // speed off the leg length. ResetSawToothValues refills that length and flips the vertical
        // direction, so with delta 100 and speed 5 the opponent climbs for 20 calls, then descends
        // for 20.
        trans.position += new Vector3(settings.moveLeft ? -speed : speed, settings.moveSawToothTop ? speed : -speed, 0f);

        settings.moveSawToothLengthLeft -= speed;

        if(settings.moveSawToothLengthLeft <= 0f)
        {
            settings.ResetSawToothValues();
        }

        if(settings.borderlessMovement)
        {
            Singleton<StageView>.Instance.MoveOnTheOtherSideIfNecessary(trans, 0f);
        }
        else
        {
            CheckIfObjectGainedViewBorderH(trans, ref settings);
        }
    }

    public static void MoveVerticallyThroughSawToothTrailFromEdgeToEdge(RectTransform trans, float speed, ref OpponentMovementSettings settings)
    {
        // Same saw-tooth with the axes swapped: moveSawToothTop now decides x (true is rightward),
        // moveBottom decides the main vertical direction, and border handling is vertical.
        trans.position += new Vector3(settings.moveSawToothTop ? speed : -speed, settings.moveBottom ? -speed : speed, 0f);

        settings.moveSawToothLengthLeft -= speed;

        if(settings.moveSawToothLengthLeft <= 0)
        {
            settings.ResetSawToothValues();
        }

        if(settings.borderlessMovement)
        {
            Singleton<StageView>.Instance.MoveOnTheOtherSideIfNecessary(trans, 0f);
        }
        else
        {
            CheckIfObjectGainedViewBorderV(trans, ref settings);
        }
    }

    public static void MoveThroughCircleTrail(RectTransform trans, float speed, ref OpponentMovementSettings settings)
    {
        // On the first call the centre is derived from the current position, so the circle starts
        // where the opponent stands instead of jumping.
        if(!settings.moveCircleCentre.HasValue)
        {
            settings.SetMoveCircleCentreValue(trans);
        }

        // The angle advances by speed × moveDeltaTime radians, so speed here acts as an angular
        // rate rather than a distance. The position is set, not added, and the conversion from
        // Vector2 resets z to 0.
        settings.moveCircleAngle += speed * settings.moveDeltaTime;

        trans.position = (Vector2)(settings.moveCircleCentre + settings.GetMoveCircleDelta());
    }

    /// <summary>
    /// Alternates a horizontal leg and a diagonal leg. The diagonal goes opposite to moveLeft in x,
    /// and moveBottom flips after each horizontal leg. With moveLeft true and moveBottom false the
    /// path runs left along the top, down-right, left along the bottom, then up-right, closing a
    /// sandglass when both leg lengths are equal. Both legs always wrap at the stage edges,
    /// whatever borderlessMovement says.
    /// </summary>
    public static void MoveThroughSandglassTrail(RectTransform trans, float speed, ref OpponentMovementSettings settings)
    {
        if(settings.moveSandglassHorizontal)
        {
            MoveThroughSandglassTrailHorizontally(trans, speed, ref settings);
        }
        else
        {
            MoveThroughSandglassTrailDiagonally(trans, speed, ref settings);
        }
    }

    private static void MoveThroughSandglassTrailHorizontally(RectTransform trans, float speed, ref OpponentMovementSettings settings)
    {
        trans.position += new Vector3(settings.moveLeft ? -speed : speed, 0f, 0f);

        settings.moveSandglassHorizontalLengthLeft -= speed;

        if(settings.moveSandglassHorizontalLengthLeft <= 0f)
        {
            settings.ResetSandglassHorizontalValues();
        }

        Singleton<StageView>.Instance.MoveOnTheOtherSideIfNecessary(trans, 0f);
    }

    private static void MoveThroughSandglassTrailDiagonally(RectTransform trans, float speed, ref OpponentMovementSettings settings)
    {
        trans.position += new Vector3(settings.moveLeft ? speed : -speed, settings.moveBottom ? -speed : speed, 0f);

        settings.moveSandglassLengthLeft -= speed;

        if(settings.moveSandglassLengthLeft <= 0f)
        {
            settings.ResetSandglassValues();
        }

        Singleton<StageView>.Instance.MoveOnTheOtherSideIfNecessary(trans, 0f);
    }

    public static void MoveToSpaceShip(RectTransform trans, float speed, ref OpponentMovementSettings settings)
    {
        // Without an active ship the opponent stays put.
        SpaceShipController spaceShip = Singleton<StageView>.Instance.GetActiveSpaceShip();
        if(spaceShip == null)
        {
            return;
        }

        // The direction is normalised and scaled by speed, so each call covers speed units; when
        // borderless, the route may cross a stage edge. If the two positions coincide, the
        // normalised vector is zero and the opponent does not move.
        Vector2 moveDirection = settings.borderlessMovement ? SpaceShipTrackingUtilities.GetDistanceVector(spaceShip.transform, trans).normalized :
                                                              (Vector2)(spaceShip.transform.position - trans.position).normalized;

        trans.position += new Vector3(moveDirection.x * speed, moveDirection.y * speed, 0f);

        if(settings.borderlessMovement)
        {
            Singleton<StageView>.Instance.MoveOnTheOtherSideIfNecessary(trans, 0f);
        }
    }

    public static void MoveSurprisingly(RectTransform trans, float speed, ref OpponentMovementSettings settings)
    {
        // The first call records the height to return to. Upward movement runs at normal speed
        // until that height is reached, where the reset turns it downward. Downward, the border
        // length drains first; once it reaches 0, an extra modifier × speed is added per call
        // until the faster length runs out. Then the reset turns it upward. With speed 5, border
        // 50, faster 100 and modifier 2: nine calls of 5, then ten calls of 15, then back up at 5.
        if(!settings.moveSurpriseStartPosition.HasValue)
        {
            settings.moveSurpriseStartPosition = trans.position;
        }

        trans.position += new Vector3(0f, settings.moveBottom ? -speed : speed, 0f);

        if(trans.position.y >= settings.moveSurpriseStartPosition.Value.y)
        {
            settings.ResetSurpriseValues();
        }

        if(!settings.moveBottom) return;

        settings.moveSurpriseBorderLengthLeft -= speed;

        if(settings.moveSurpriseBorderLengthLeft > 0f) return;

        trans.position += new Vector3(0f, settings.moveSurpriseSpeedModifier * (settings.moveBottom ? -speed : speed), 0f);

        settings.moveSurpriseFasterMoveLengthLeft -= settings.moveSurpriseSpeedModifier * speed;

        if(settings.moveSurpriseFasterMoveLengthLeft <= 0f)
        {
            settings.ResetSurpriseValues();
        }
    }

    public static void TeleportToRandomPlace(RectTransform trans, float speed, ref OpponentMovementSettings settings)
    {
        if(Singleton<StageView>.Instance.GetActiveSpaceShip() == null)
        {
            return;
        }

        // The countdown uses frame time, independent of speed, and pauses while no ship is active.
        settings.moveTeleportTimeLeft -= Time.deltaTime;
        if(settings.moveTeleportTimeLeft > 0f) return;

        Vector3 teleportPosition = GetTeleportPosition(settings);
        Vector3 toSpaceShipVector = teleportPosition - Singleton<StageView>.Instance.GetSpaceShipTrans().localPosition;

        // Squared lengths avoid a square root. A spot too close to the ship is rejected and the
        // timer is left expired, so a new random spot is tried on the next call.
        if(toSpaceShipVector.sqrMagnitude < Mathf.Pow(settings.moveTeleportMinDistanceToShip, 2))
        {
            return;
        }

        trans.localPosition = teleportPosition;
        settings.ResetTeleportValues();
    }

    private static Vector3 GetTeleportPosition(OpponentMovementSettings settings)
    {
        // Coordinates are drawn inside moveTeleportBorder and later applied as a local position.
        float xCoord = UnityEngine.Random.Range(settings.moveTeleportBorder.xMin, settings.moveTeleportBorder.xMax);
        float yCoord = UnityEngine.Random.Range(settings.moveTeleportBorder.yMin, settings.moveTeleportBorder.yMax);

        return new Vector3(xCoord, yCoord, 0f);
    }

    public static void MoveThroughSquareTrail(RectTransform trans, float speed, ref OpponentMovementSettings settings)
    {
        // Each call moves speed along the current leg using the ±1/0 modifiers. When the leg
        // length runs out, the settings turn the trail 90 degrees. No border handling is done
        // here.
        settings.moveSquareLengthLeft -= speed;

        trans.position += new Vector3(speed * settings.moveSquareHorizontalModifier, speed * settings.moveSquareVerticalModifier, 0f);

        if (settings.moveSquareLengthLeft <= 0f)
        {
            settings.ResetSquareValues();
        }
    }
}

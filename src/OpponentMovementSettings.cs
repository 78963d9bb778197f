/*
 * Holds one opponent's movement configuration together with the runtime state that the step
 * functions in OpponentMovementActions change. Most trails pair a configured Delta (a full leg
 * length or interval) with a LengthLeft or TimeLeft counter. The steps drain that counter and the
 * Reset methods refill it. moveLeft and moveBottom are direction flags shared by several trails.
 * The circle centre and surprise start position are null until filled on first movement.
 */
using System;
using UnityEngine;

[Serializable]
public class OpponentMovementSettings
{
    public OpponentMovementType                         type;
    public bool                                         borderlessMovement;

    /// <summary>
    /// Only the circle trail reads this; it scales the angle step.
    /// </summary>
    public float                                        moveDeltaTime;

    /// <summary>
    /// Shared by several trails, so the square, sandglass and surprise resets flip them as part of
    /// turning.
    /// </summary>
    public bool                                         moveLeft;
    public bool                                         moveBottom;

    // Saw tooth trail
    public bool                                         moveSawToothTop;
    /// <summary>
    /// Length of every saw-tooth leg after the first; the first uses whatever
    /// moveSawToothLengthLeft starts with.
    /// </summary>
    public float                                        moveSawToothDelta;
    public float                                        moveSawToothLengthLeft;

    // Circle trail
    public bool                                         moveCircleClockwise;
    public float                                        moveCircleRadius;
    /// <summary>
    /// In radians, since it is fed to Mathf.Sin and Mathf.Cos; 0 is the top of the circle.
    /// </summary>
    public float                                        moveCircleAngle;
    public Vector2?                                     moveCircleCentre;

    // Sandglass trail
    public bool                                         moveSandglassHorizontal;
    public float                                        moveSandglassDelta;
    public float                                        moveSandglassLengthLeft;
    public float                                        moveSandglassHorizontalDelta;
    public float                                        moveSandglassHorizontalLengthLeft;

    // Surprise trail
    public float                                        moveSurpriseBorderDelta;
    public float                                        moveSurpriseBorderLengthLeft;
    /// <summary>
    /// Extra multiple of speed added per call on the fast part of the descent; 2 makes that part
    /// three times as fast.
    /// </summary>
    public float                                        moveSurpriseSpeedModifier;
    public float                                        moveSurpriseFasterMoveDelta;
    public float                                        moveSurpriseFasterMoveLengthLeft;
    public Vector2?                                     moveSurpriseStartPosition;

    // Teleport
    public Rect                                         moveTeleportBorder;
    public float                                        moveTeleportMinDistanceToShip;
    public float                                        moveTeleportDeltaTime;
    public float                                        moveTeleportTimeLeft;

    // Square trail
    public float                                        moveSquareDelta;
    public float                                        moveSquareLengthLeft;
    /// <summary>
    /// After each turn one of the two square modifiers is 0 and the other ±1.
    /// </summary>
    public float                                        moveSquareVerticalModifier;
    public float                                        moveSquareHorizontalModifier;


    public OpponentMovementSettings()
    {
        
    }

    /// <summary>
    /// Copies every field, including runtime counters and the lazily set positions. All are value
    /// types, so the copy shares no state and resumes from the same point as the source.
    /// </summary>
    public static OpponentMovementSettings Copy(OpponentMovementSettings settings)
    {
        return new OpponentMovementSettings()
        {
            type = settings.type,
            borderlessMovement = settings.borderlessMovement,
            moveLeft = settings.moveLeft,
            moveBottom = settings.moveBottom,
            moveSawToothTop = settings.moveSawToothTop,
            moveSawToothDelta = settings.moveSawToothDelta,
            moveSawToothLengthLeft = settings.moveSawToothLengthLeft,
            moveCircleAngle = settings.moveCircleAngle,
            moveCircleCentre = settings.moveCircleCentre,
            moveCircleClockwise = settings.moveCircleClockwise,
            moveCircleRadius = settings.moveCircleRadius,
            moveDeltaTime = settings.moveDeltaTime,
            moveSandglassDelta = settings.moveSandglassDelta,
            moveSandglassHorizontal = settings.moveSandglassHorizontal,
            moveSandglassLengthLeft = settings.moveSandglassLengthLeft,
            moveSandglassHorizontalDelta = settings.moveSandglassHorizontalDelta,
            moveSandglassHorizontalLengthLeft = settings.moveSandglassHorizontalLengthLeft,
            moveSurpriseBorderDelta = settings.moveSurpriseBorderDelta,
            moveSurpriseBorderLengthLeft = settings.moveSurpriseBorderLengthLeft,
            moveSurpriseSpeedModifier = settings.moveSurpriseSpeedModifier,
            moveSurpriseFasterMoveDelta = settings.moveSurpriseFasterMoveDelta,
            moveSurpriseFasterMoveLengthLeft = settings.moveSurpriseFasterMoveLengthLeft,
            moveSurpriseStartPosition = settings.moveSurpriseStartPosition,
            moveTeleportBorder = settings.moveTeleportBorder,
            moveTeleportDeltaTime = settings.moveTeleportDeltaTime,
            moveTeleportMinDistanceToShip = settings.moveTeleportMinDistanceToShip,
            moveTeleportTimeLeft = settings.moveTeleportTimeLeft,
            moveSquareDelta = settings.moveSquareDelta,
            moveSquareLengthLeft = settings.moveSquareLengthLeft,
            moveSquareHorizontalModifier = settings.moveSquareHorizontalModifier,
            moveSquareVerticalModifier = settings.moveSquareVerticalModifier
        };
    }

    public void ResetSawToothValues()
    {
        moveSawToothLengthLeft = moveSawToothDelta;
        moveSawToothTop = !moveSawToothTop;
    }

    /// <summary>
    /// Example: radius 10, angle 0, clockwise, position (100, 50): the offset is (0, 10), so the
    /// centre becomes (100, 40).
    /// </summary>
    public void SetMoveCircleCentreValue(RectTransform trans)
    {
        float deltaX = moveCircleRadius * (moveCircleClockwise ? Mathf.Sin(moveCircleAngle) : -Mathf.Sin(moveCircleAngle));
        // Sin(π/2 − angle) equals cos(angle). The centre is placed so that the current position
        // equals centre + (±r·sin, r·cos), x mirrored as in GetMoveCircleDelta.
        float deltaY = moveCircleRadius * Mathf.Sin(Mathf.PI / 2 - moveCircleAngle);

        moveCircleCentre = trans.position - new Vector3(deltaX, deltaY, 0f);
    }

    /// <summary>
    /// Angle 0 gives the top point (0, r). Clockwise, angle π/2 gives (r, 0), to the right;
    /// otherwise x is mirrored, so the same angle goes left.
    /// </summary>
    public Vector2 GetMoveCircleDelta()
    {
        return new Vector3((moveCircleClockwise ? Mathf.Sin(moveCircleAngle) : -Mathf.Sin(moveCircleAngle)) * moveCircleRadius,
                              Mathf.Cos(moveCircleAngle) * moveCircleRadius, 0f);
    }

    /// <summary>
    /// Ends a diagonal sandglass leg: refills its length and switches back to horizontal.
    /// </summary>
    public void ResetSandglassValues()
    {
        moveSandglassLengthLeft = moveSandglassDelta;
        moveSandglassHorizontal = true;
    }

    /// <summary>
    /// Ends a horizontal leg: switches to diagonal, refills the horizontal length and flips
    /// moveBottom, so successive diagonals go down and up in turn.
    /// </summary>
    public void ResetSandglassHorizontalValues()
    {
        moveSandglassHorizontal = false;
        moveSandglassHorizontalLengthLeft = moveSandglassHorizontalDelta;
        moveBottom = !moveBottom;
    }

    /// <summary>
    /// Called at both turning points, so it flips the vertical direction and refills both descent
    /// lengths for the next dive.
    /// </summary>
    public void ResetSurpriseValues()
    {
        moveSurpriseBorderLengthLeft = moveSurpriseBorderDelta;
        moveSurpriseFasterMoveLengthLeft = moveSurpriseFasterMoveDelta;
        moveBottom = !moveBottom;
    }

    /// <summary>
    /// Presetting this stops the first surprise step from taking the current position as the return
    /// height.
    /// </summary>
    public void SetSurpriseStartPosition(Vector2 startPosition)
    {
        moveSurpriseStartPosition = startPosition;
    }

    public void ResetTeleportValues()
    {
        moveTeleportTimeLeft = moveTeleportDeltaTime;
    }

    /// <summary>
    /// A horizontal modifier of 0 means the vertical leg just ended. Trace with moveLeft and
    /// moveBottom false and modifiers (1, 0): right; moveLeft flips, then up; moveBottom flips,
    /// then left; then down; then right again, closing the square.
    /// </summary>
    public void ResetSquareValues()
    {
        if (moveSquareHorizontalModifier == 0)
        {
            ResetSquareVerticalValues();
        }
        else
        {
            ResetSquareHorizontalValues();
        }
    }

    private void ResetSquareHorizontalValues()
    {
        moveSquareLengthLeft = moveSquareDelta;
        moveLeft = !moveLeft;
        moveSquareHorizontalModifier = 0f;
        moveSquareVerticalModifier = moveBottom ? -1 : 1;
    }

    private void ResetSquareVerticalValues()
    {
        moveSquareLengthLeft = moveSquareDelta;
        moveBottom = !moveBottom;
        moveSquareVerticalModifier = 0f;
        moveSquareHorizontalModifier = moveLeft ? -1 : 1;
    }
}

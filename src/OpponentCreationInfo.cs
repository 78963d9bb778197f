/*
 * Groups an opponent controller with two offsets and an angle; it holds data only.
 */
using UnityEngine;

public class OpponentCreationInfo
{
    public OpponentController controller;
    public Vector2 offset;
    public Vector2 centerAlignmentOffset;
    public float angle;
}

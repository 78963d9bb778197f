/*
 * Serializable description of an opponent formation: layout type, opponent data, movement
 * settings, spawn side with margins, grid size, and circle radius and count.
 */
using UnityEngine;
using System;

[Serializable]
public class OpponentDesign
{
	public OpponentDesignType type;
	public OpponentData data;
	public OpponentMovementSettingsData movementSettingsData;

	[Header("Freeze At Start")]
	public bool freezeAtStart;

	[Header("Spawn Settings")]
	public OpponentSpawnSide spawnSide;
	public float horizontalMargin;
	public float verticalMargin;

	[Header("Grid Settings")]
	public int columnsCount;
	public int rowsCount;

	[Header("Circle Settings")]
	public int radius;
	public int opponentsCount;

	public Vector2 GetMargins()
	{
		return new Vector2(horizontalMargin, verticalMargin);
	}
}

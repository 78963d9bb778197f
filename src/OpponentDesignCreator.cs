/*
 * Builds opponents from an OpponentDesign, laid out as a grid of columns × rows, a single opponent
 * or a ring. Each opponent is instantiated from the database prefab for its data type. It then
 * gets a layout offset, an off-stage spawn point when a spawn side is set, movement settings
 * unless the grid is static, and its data. Spawn points start just outside a StageView edge and
 * are pushed farther out so the formation keeps its shape while entering.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class OpponentDesignCreator
{
	[Serializable]
	public class SpawnPointData
	{
		public Vector2 spawnPointPosition;
		public int modifierX;
		public int modifierY;

		/// <summary>
		/// True only when both axes are within threshold, which is a square test. With threshold
		/// 0.5, a difference of (0.3, −0.6) fails.
		/// </summary>
		public bool IsInPosition(Vector2 targetPosition, Vector2 transPosition, float threshold)
		{
			var diff = targetPosition - transPosition;
			return Mathf.Abs(diff.x) <= threshold && Mathf.Abs(diff.y) <= threshold;
		}
	}

	public static List<OpponentCreationInfo> CreateOpponents(OpponentDesign design)
	{
		switch(design.type)
		{
		case OpponentDesignType.GRID:
		case OpponentDesignType.STATIC_GRID:
			return GetOpponents(design);
		case OpponentDesignType.SINGLE:
			return new List<OpponentCreationInfo> { CreateOpponent(design, 0) };
		case OpponentDesignType.CIRCLE:
			return GetOpponentsCircle(design);
		default:
			throw new Exception("Unrecognized opponent design type.");
		}
	}

	/// <summary>
	/// Index i maps to column i % columnsCount and row i / columnsCount. With 3 columns, index 4 is
	/// column 1, row 1.
	/// </summary>
	static List<OpponentCreationInfo> GetOpponents(OpponentDesign design)
	{
		var opponents = new List<OpponentCreationInfo>();
		for(int i = 0; i < design.columnsCount * design.rowsCount; i++)
		{
			opponents.Add(CreateOpponent(design, i));
		}
		return opponents;
	}

	static OpponentCreationInfo CreateOpponent(OpponentDesign design, int index, float angle = 0)
	{
		var opponent = MonoBehaviour.Instantiate(Singleton<OpponentDatabase>.Instance.GetOpponentByType(design.data.type));
		var offset = GetOffset(opponent, design, index, angle);
		if(design.spawnSide != OpponentSpawnSide.NONE)
		{
			opponent.SetSpawnPointData(GetSpawnPointData(design, offset, opponent, angle, index));	
		}
		var centerAlignmentOffset = design.type == OpponentDesignType.STATIC_GRID ? 
			GetCenterAlignmentOffset(opponent.GetWidth(), design.columnsCount) : Vector2.zero;
		SetOpponentMovementSettings(opponent, design, angle);	
		opponent.SetOpponentData(design.data);
		return new OpponentCreationInfo {controller = opponent, offset = offset, centerAlignmentOffset = centerAlignmentOffset, angle = angle};
	}
	
	static Vector2 GetOffset(OpponentController controller, OpponentDesign design, int index, float angle)
	{
		if(design.type == OpponentDesignType.CIRCLE) 
		{
			// For circles, index carries the radius, so the offset is (sin a·r, cos a·r). Angle 0
			// points up and π/2 points right.
			return new Vector2(Mathf.Sin(angle) * index, Mathf.Cos(angle) * index);
		}
		else if(design.type == OpponentDesignType.SINGLE)
		{
			return Vector2.zero;
		}
		return new Vector2((index % design.columnsCount) * controller.GetWidth(), 
		                   (index / design.columnsCount) * controller.GetHeight());
	}

	static Vector2 GetCenterAlignmentOffset(float opponentWidth, int columnsCount) //currently only horizontal aligning!
	{
		// Half the stage width left after the grid span and both margins. For example, a stage of
		// 800, width 50, 5 columns and margin 20 gives (800 − 200 − 40) / 2 = 280.
		return new Vector2((Singleton<StageView>.Instance.GetTrans().rect.width - (opponentWidth * (columnsCount - 1)) - (2 * Singleton<StageView>.Instance.GetMargins().x)) / 2, 0);
	}
	
	static void SetOpponentMovementSettings(OpponentController controller, OpponentDesign design, float angle)
	{
		if(design.type == OpponentDesignType.STATIC_GRID) return;
		controller.SetMovementAction(OpponentMovementActions.GetActionByType(design.movementSettingsData.settings.type));
		controller.SetMovementSettings(OpponentMovementSettings.Copy(design.movementSettingsData.settings));
		controller.GetMovementSettings().moveCircleAngle = angle;
	}
	
	static List<OpponentCreationInfo> GetOpponentsCircle(OpponentDesign design)
	{
		var opponents = new List<OpponentCreationInfo>();
		float angle = 0;
		for(int i = 0; i < design.opponentsCount; i++)
		{
			// angle grows before use. With 4 opponents the angles are π/2, π, 3π/2 and 2π, giving
			// offsets of about (r, 0), (0, −r), (−r, 0) and (0, r).
			opponents.Add(CreateOpponent(design, design.radius, angle += (2 * Mathf.PI) / design.opponentsCount));
		}
		return opponents;
	}
	
	public static SpawnPointData GetSpawnPointData(OpponentDesign design, Vector2 offset, OpponentController controller, float angle, int index)
	{
		switch(design.spawnSide)
		{
		case OpponentSpawnSide.LEFT:
			return GetLeftSideData(design, offset, controller, angle, index);
		case OpponentSpawnSide.RIGHT:
			return GetRightSideData(design, offset, controller, angle, index);
		case OpponentSpawnSide.TOP:
			return GetTopSideData(design, offset, controller, angle, index);
		case OpponentSpawnSide.BOTTOM:
			return GetBottomSideData(design, offset, controller, angle, index);
		default:
			throw new IndexOutOfRangeException("Unrecognized opponent spawn side type.");
		}
	}

	static SpawnPointData GetLeftSideData(OpponentDesign design, Vector2 offset, OpponentController controller, float angle, int index)
	{
		GetOffsetWithMargins(design, ref offset);
		float x = Utilities.GetLeftEdgePosition(Singleton<StageView>.Instance.GetTrans(), true) - controller.GetWidth();
		if(design.type == OpponentDesignType.SINGLE)
		{
			x = x;
		}
		else if(design.type == OpponentDesignType.CIRCLE)
		{
			// Shifts left by r(1 − sin a). The rightmost opponent (a = π/2) stays at the edge and
			// the leftmost (3π/2) goes 2r farther out.
			x -= Mathf.Abs(design.radius - Mathf.Sin(angle) * design.radius);
		}
		else
		{
			// Column c moves (columnsCount − 1 − c) widths farther left. With 3 columns, column 0
			// moves 2 widths and column 2 does not move.
			x -= ((design.columnsCount - 1 - (index % design.columnsCount)) % design.columnsCount) * controller.GetWidth();
		}
		// modifierX is 1 here and −1 on the right. modifierY is −1 on top and 1 at the bottom. The
		// unused modifier stays 0.
		return new SpawnPointData{modifierX = 1, spawnPointPosition = new Vector2(x, offset.y)};
	}
	
	static SpawnPointData GetRightSideData(OpponentDesign design, Vector2 offset, OpponentController controller, float angle, int index)
	{
		GetOffsetWithMargins(design, ref offset);
		float x = Utilities.GetRightEdgePosition(Singleton<StageView>.Instance.GetTrans(), true) + controller.GetWidth();
		if(design.type == OpponentDesignType.SINGLE)
		{
			x = x;
		}
		else if(design.type == OpponentDesignType.CIRCLE)
		{
			x += 2 * design.radius - Mathf.Abs(Mathf.Sin(angle) * design.radius - design.radius);
		}
		else
		{
			// The C# remainder keeps the negative sign. With 3 columns, column 0 gives (0 − 2) % 3
			// = −2, so x grows by 2 widths.
			x -= ((((index % design.columnsCount) - (design.columnsCount - 1)) % design.columnsCount)) * controller.GetWidth();
		}
		return new SpawnPointData{modifierX = -1, spawnPointPosition = new Vector2(x, offset.y)};
	}
	
	static SpawnPointData GetTopSideData(OpponentDesign design, Vector2 offset, OpponentController controller, float angle, int index)
	{
		GetOffsetWithMargins(design, ref offset);
		float y = Utilities.GetTopEdgePosition(Singleton<StageView>.Instance.GetTrans(), true) + controller.GetHeight();
		if(design.type == OpponentDesignType.SINGLE)
		{
			y = y;
		}
		else if(design.type == OpponentDesignType.CIRCLE)
		{
			y += 2 * design.radius - Mathf.Abs(Mathf.Cos(angle) * design.radius - design.radius);
		}
		else
		{
			// Row n sits n heights higher, so row 0 is nearest the edge.
			y += ((index / design.columnsCount)) * controller.GetHeight();
		}
		return new SpawnPointData{modifierY = -1, spawnPointPosition = new Vector2(offset.x, y)};
	}
	
	static SpawnPointData GetBottomSideData(OpponentDesign design, Vector2 offset, OpponentController controller, float angle, int index)
	{
		GetOffsetWithMargins(design, ref offset);
		float y = Utilities.GetBottomEdgePosition(Singleton<StageView>.Instance.GetTrans(), true) - controller.GetHeight();
		if(design.type == OpponentDesignType.SINGLE)
		{
			y = y;
		}
		else if(design.type == OpponentDesignType.CIRCLE)
		{
			y -= design.radius - Mathf.Cos(angle) * design.radius;
		}
		else
		{
			// With 3 rows, row 0 drops 3 heights and row 2 drops one.
			y -= ((design.rowsCount - (index / design.columnsCount))) * controller.GetHeight();
		}
		return new SpawnPointData{modifierY = 1, spawnPointPosition = new Vector2(offset.x, y)};
	}

	static void GetOffsetWithMargins(OpponentDesign design, ref Vector2 offset)
	{
		var margins = Singleton<StageView>.Instance.GetMargins();
		// offset arrives by value, so margins move only the spawn point, not the offset kept in
		// OpponentCreationInfo. Single opponents skip the stage margins.
		offset += design.type == OpponentDesignType.SINGLE ? design.GetMargins() : margins + design.GetMargins();
	}
}

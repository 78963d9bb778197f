/*
 * A singleton list of ship prefabs that can be looked up by type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpaceShipDatabase : Singleton<SpaceShipDatabase> {
	[SerializeField] private List<SpaceShipController> spaceShips;

	public SpaceShipController GetSpaceShipByType(SpaceShipType type) {
		// Returns the first ship with a matching type, or null if none matches.
		return spaceShips.FirstOrDefault(ship => ship.type == type);
	}

	public List<SpaceShipController> GetAllSpaceShips() {
		return spaceShips;
	}
}

/*
 * Base for components that write one room's interior into the shared map grid.
 */
using UnityEngine;

public abstract class RoomGenerator : MonoBehaviour {
	public abstract void Generate(CellType[,] map, Coordinate offset, TopologyRoom room);
}

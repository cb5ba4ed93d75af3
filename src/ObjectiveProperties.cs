/*
 * Objective prefab flags; Map.ApplyObjectives reads preferRoomSpread when choosing rooms.
 */
using UnityEngine;

public class ObjectiveProperties : MonoBehaviour {
	public bool blockPassage;
	public bool preferRoomSpread;
}

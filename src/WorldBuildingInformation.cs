/*
 * Attaches a building type to a scene object and has no logic.
 */
using UnityEngine;

public class WorldBuildingInformation : MonoBehaviour {
	public Building.Type type;
}

/*
 * Editor gizmo that names its object "depth: time" and draws a wire sphere: white radius 20 at
 * depth 0, red 15, blue 10, otherwise gray 5.
 */
using UnityEngine;
using System.Collections.Generic;

public class FleetPlanet : MonoBehaviour 
{
	public int depth;
	public int time;
	public string owner;

	public List<TestFleet> fleets = new List<TestFleet>();

	void OnDrawGizmos()
	{
		name = depth+": "+time;
		Gizmos.color = (depth == 0)?Color.white:((depth == 1)?Color.red:((depth == 2)?Color.blue:Color.gray));
		Gizmos.DrawWireSphere(transform.position, (depth == 0)?20:((depth == 1)?15:((depth == 2)?10:5)));
	} 
}

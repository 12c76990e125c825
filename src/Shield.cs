/*
 * Shield option read from JSON: a type string, a duration and its cost.
 */
using UnityEngine;

public class Shield : IJSONEntity {
	public string type;
	public float duration;
	public ResourceCollection cost = new ResourceCollection();
	
	public void PopulateFromJSON( JSONWrapper json ) {
		json.Get("t", ref type);
		json.Get("d", ref duration);
		json.Get<ResourceCollection>("c", ref cost);
	}
}

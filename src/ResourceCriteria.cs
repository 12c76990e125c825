/*
 * Met when the logged-in planet holds at least the configured resources.
 */
using UnityEngine;
using AssemblyCSharp;

public class ResourceCriteria : IJSONEntity, ICriteria {

	public ResourceCollection resources = new ResourceCollection();

	public void Call () {
	}
	
	public bool IsMet () {
		// Relies on the >= operator of ResourceCollection; the planet null check comes before it.
		return SpaceClient.isLoggedIn && SpaceClient.planet != null && SpaceClient.planet.resources >= resources;
	}
	
	public void PopulateFromJSON (JSONWrapper json) {
		// Reads the resource amounts from the criteria object itself, not from a nested key.
		resources.PopulateFromJSON (json);
	}
}

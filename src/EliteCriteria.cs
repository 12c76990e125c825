/*
 * Tests whether the logged-in planet's premium status equals the configured flag.
 */
using UnityEngine;
using AssemblyCSharp;

public class EliteCriteria : IJSONEntity, ICriteria {

	public bool elite = false;

	public void Call () {
	}

	public bool IsMet () {
		// Equality, not a plain premium check: elite=false is met only by non-premium planets.
		return SpaceClient.isLoggedIn && elite == SpaceClient.planet.IsPremium ();
	}

	public void PopulateFromJSON (JSONWrapper json) {
		json.Get ("elite", ref elite);
	}
}

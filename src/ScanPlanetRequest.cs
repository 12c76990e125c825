/*
 * Builds a "scan.planet" command for a target as seen from a planet. Only Populate is overridden,
 * so replies go to ScanRequest's OnResult.
 */
using UnityEngine;


public class ScanPlanetRequest : ScanRequest {
	
	private StringID planetId;
	private StringID targetId;
	
	public ScanPlanetRequest(StringID planetId, StringID targetId) {
		this.planetId = planetId;
		this.targetId = targetId;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "scan.planet");
		form.Add("planetId", planetId.ToString());
		form.Add("targetId", targetId.ToString());
	}
}

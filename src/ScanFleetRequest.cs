/*
 * Builds a "scan.fleet" command for a target as seen from a planet. Only Populate is overridden,
 * so replies are handled by ScanRequest's OnResult.
 */
using UnityEngine;


public class ScanFleetRequest : ScanRequest {
	
	private StringID planetId;
	private StringID targetId;
	
	public ScanFleetRequest(StringID planetId, StringID targetId) {
		this.planetId = planetId;
		this.targetId = targetId;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "scan.fleet");
		form.Add("planetId", planetId.ToString());
		form.Add("targetId", targetId.ToString());
	}
}

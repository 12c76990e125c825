/*
 * Asks the server to cancel a building's production on a planet. The reply and any error are left
 * unused.
 */
using System;
using UnityEngine;

public class CancelProductionRequest : SpaceRequest {

	private StringID planetId;
	private Building.Type buildingType;
	
	public CancelProductionRequest(StringID planetId, Building.Type buildingType) {
		this.planetId = planetId;
		this.buildingType = buildingType;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "cancelProduction");
		form.Add("planetId", planetId.ToString());
		// The building type goes out as its enum member name, not its numeric value.
		form.Add("buildingType", buildingType.ToString());
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
	}
}

/*
 * Asks the server to build a building type on a planet with the useNanites flag. When no error is
 * returned, it records a build_building Rawplot event if the game definition provides that item.
 */
using UnityEngine;
using System;

public class BuildRequest : SpaceRequest {
	
	private StringID planetId;
	private bool useNanites;
	private Building.Type buildingType;

	public BuildRequest(StringID planetId, Building.Type buildingType, bool useNanites) {
		this.planetId = planetId;
		this.buildingType = buildingType;
		this.useNanites = useNanites;
	}
	
	public override void Populate (AuthWWWForm form) {
		form.Add ("cmd", "build");	
		form.Add ("planetId", planetId.ToString ());	
		form.Add ("buildingType", buildingType.ToString ());
		form.Add ("useNanites", useNanites);
	}
	
	public override void OnResult (JSONWrapper json, ClientError error) {

		if(error == null){
			RawplotItem item = new RawplotItem();
			if(GameSettings.instance.definition.GetRawplotItem(ref item, "build_building")) {
				item.stringParamOne = buildingType.ToString();
				// Tracking receives the flag as the string "1" or "0", along with the building
				// type name in stringParamOne.
				item.intParamOne = useNanites ? "1" : "0";
				Rawplot.Track(item);
			}
		}
	}
}

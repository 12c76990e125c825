/*
 * Speeds up a building's construction on a planet and clears that building's local notification.
 * On success it tracks "speed_building" with the building type.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SpeedConstructionRequest : SpaceRequest {

	private StringID planetId;
	private Building.Type buildingType;
	
	public SpeedConstructionRequest(StringID planetId, Building.Type buildingType) {
		this.planetId = planetId;
		this.buildingType = buildingType;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "speed.construction");
		form.Add("planetId", planetId.ToString());
		form.Add("buildingType", buildingType.ToString());
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
        // The notification keyed by the building type's name is removed before the error check, so
        // it is cleared even when the server reports an error.
        LocalNotifications.Remove(buildingType.ToString());

        if(error == null) {
            var item = new RawplotItem();

            if(GameSettings.instance.definition.GetRawplotItem(ref item, "speed_building")) {
                item.stringParamOne = buildingType.ToString();

                Rawplot.Track(item);
            }
        }
    }
}

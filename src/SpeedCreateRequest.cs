/*
 * Speeds up ship production on a planet. On any reply it removes the local notification for every
 * ship type, then tracks "speed_ship" on success.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SpeedCreateRequest : SpaceRequest {

	private StringID planetId;
	private bool useNanites;
	
	public SpeedCreateRequest(StringID planetId) {
		this.planetId = planetId;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "speed.create");
		form.Add("planetId", planetId.ToString());
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
        // The request names no single ship type, so every Ship.Type value is visited. Each
        // notification is keyed by the type's name.
        foreach(Ship.Type type in Enum.GetValues(typeof(Ship.Type))) {
            LocalNotifications.Remove(type.ToString());
        }

        if(error == null) {
            var item = new RawplotItem();

            if(GameSettings.instance.definition.GetRawplotItem(ref item, "speed_ship")) {

                Rawplot.Track(item);
            }
        }
    }
}

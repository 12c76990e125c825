/*
 * Speeds up research on a planet. On any reply it removes the local notification for every
 * research type, then tracks "speed_research" on success.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SpeedResearchRequest : SpaceRequest {

	private StringID planetId;
	private bool useNanites;
	
	public SpeedResearchRequest(StringID planetId) {
		this.planetId = planetId;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "speed.research");
		form.Add("planetId", planetId.ToString());
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
        // No research type is sent, so the loop clears notifications for all Research.Type names,
        // whether or not an error came back.
        foreach(Research.Type type in Enum.GetValues(typeof(Research.Type))) {
            LocalNotifications.Remove(type.ToString());
        }

        if(error == null) {
            var item = new RawplotItem();

            if(GameSettings.instance.definition.GetRawplotItem(ref item, "speed_research")) {

                Rawplot.Track(item);
            }
        }
    }
}

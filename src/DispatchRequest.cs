/*
 * Sends stacks of ships from one planet toward a target, with the ship list packed into a
 * hand-built JSON string. On success it tracks a "dispatch_fleet" event.
 */
using UnityEngine;
using System.Collections.Generic;

public class DispatchRequest : SpaceRequest {

	private StringID planetId;
    private List<Ship> dispatch;
    private StringID targetId;
    private bool sendFlagShip;
	
    public DispatchRequest(StringID planetId, List<Ship> dispatch, StringID targetId, bool sendFlagShip) {
		this.planetId = planetId;
        this.dispatch = dispatch;
        this.targetId = targetId;
        this.sendFlagShip = sendFlagShip;
    }
	
    public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "dispatch");
		form.Add("planetId", planetId.ToString());
        string ships = string.Empty;
        // Each ship becomes an object {"type":...,"amount":N}, joined by commas. The comma is
        // skipped only while the accumulator is still empty, which happens only for the first
        // entry.
        dispatch.ForEach(obj => ships += (ships.Length == 0 ? string.Empty : ",") + "{" + string.Format("\"type\":\"{0}\",\"amount\":{1}", obj.type, obj.amount) + "}");
        // Two ships of amounts 3 and 1 give {"ships":[{...3},{...1}]}. An empty list gives
        // {"ships":[]}.
        ships = "{\"ships\":[" + ships + "]}";
        form.Add("ships", ships);
        form.Add("targetId", targetId.ToString());
        form.Add("sendFlagShip", sendFlagShip);
    }
	
	public override void OnResult(JSONWrapper json, ClientError error) {
        if(error == null) {
            var item = new RawplotItem();

            if(GameSettings.instance.definition.GetRawplotItem(ref item, "dispatch_fleet")) {
                Rawplot.Track(item);
            }
        }
	}
}

/*
 * Orders a number of ships of one type built on a planet, optionally with nanites. On success it
 * tracks a "build_spaceship" event with the ship type, the nanite flag and the amount.
 */
using System;
using UnityEngine;

public class CreateRequest : SpaceRequest {

	private StringID planetId;
	private Ship.Type shipType;
	private int amount;
	private bool useNanites;
	
	public CreateRequest(StringID planetId, Ship.Type shipType, int amount, bool useNanites) {
		this.planetId = planetId;
		this.shipType = shipType;
		this.amount = amount;
		this.useNanites = useNanites;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "create");
		form.Add("planetId", planetId.ToString());
		form.Add("shipType", shipType.ToString());
		form.Add("amount", amount);
		form.Add("useNanites", useNanites);
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
        if(error == null) {
            var item = new RawplotItem();

            if(GameSettings.instance.definition.GetRawplotItem(ref item, "build_spaceship")) {
                item.stringParamOne = shipType.ToString();
                // The tracking fields take strings. The flag becomes "1" or "0", and an amount of
                // 25 becomes "25".
                item.intParamOne = useNanites ? "1" : "0";
                item.intParamTwo = amount.ToString();

                Rawplot.Track(item);
            }
        }
	}
}

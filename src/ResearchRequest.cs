/*
 * Starts research of a given type on a planet, optionally paid with nanites. On success it tracks
 * a "research" event with the research type and a "1" or "0" nanite flag.
 */
using System;
using UnityEngine;

public class ResearchRequest : SpaceRequest {

	private StringID planetId;
	private Research.Type researchType;
	private bool useNanites;
	
	public ResearchRequest(StringID planetId, Research.Type researchType, bool useNanites) {
		this.planetId = planetId;
		this.researchType = researchType;
		this.useNanites = useNanites;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "research");
		form.Add("planetId", planetId.ToString());
		// The research type goes out as its enum member name.
		form.Add("researchType", researchType.ToString());
		form.Add("useNanites", useNanites);
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
        if(error == null) {
            var item = new RawplotItem();

            if(GameSettings.instance.definition.GetRawplotItem(ref item, "research")) {
                item.stringParamOne = researchType.ToString();
                item.intParamOne = useNanites ? "1" : "0";

                Rawplot.Track(item);
            }
        }
    }
}

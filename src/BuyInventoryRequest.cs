/*
 * Sends an "inventory.buy" command for one item type on a planet, optionally paid with nanites.
 * OnResult leaves both the reply and any error unused.
 */
using UnityEngine;

public class BuyInventoryRequest : SpaceRequest {

	private StringID planetId;
	private string itemType;
	private bool useNanites;
	
	public BuyInventoryRequest(StringID planetId, string itemType, bool useNanites) {
		this.planetId = planetId;
		this.itemType = itemType;
		this.useNanites = useNanites;
	}
	
	/// <summary>
	/// The form carries four entries, with planetId sent as its string form and useNanites as a
	/// bool.
	/// </summary>
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "inventory.buy");
		form.Add("planetId", planetId.ToString());
		form.Add("itemType", itemType);
		form.Add("useNanites", useNanites);
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
	}
}

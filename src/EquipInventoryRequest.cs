/*
 * Equips an inventory item on a planet, optionally naming the item it replaces. The two-argument
 * constructor passes null for the replacement.
 */
using UnityEngine;

public class EquipInventoryRequest : SpaceRequest {

	private StringID planetId;
	private string itemType;
	private string replaceItem;
	
    public EquipInventoryRequest(StringID planetId, string itemType) : this(planetId, itemType, null) {

    }

    public EquipInventoryRequest(StringID planetId, string itemType, string replaceItem) {
        this.planetId = planetId;
        this.itemType = itemType;
        this.replaceItem = replaceItem;
    }
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "inventory.equip");
		form.Add("planetId", planetId.ToString());
		form.Add("itemType", itemType);

        // When replaceItem is null the "replaceItem" field is left out entirely, so the server
        // receives only cmd, planetId and itemType.
        if(replaceItem != null) {
            form.Add("replaceItem", replaceItem);
        }
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
	}
}

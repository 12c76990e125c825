/*
 * Inventory item definition read from one-letter JSON keys: type, bonus name, amount, resource
 * cost and description.
 */
using UnityEngine;

public class InventoryItem : IJSONEntity {
	public string type;
	public string bonus;
	public float amount;
	public ResourceCollection cost = new ResourceCollection();
	public string description;
	
	public void PopulateFromJSON( JSONWrapper json ) {
		json.Get("t", ref type);
		json.Get("b", ref bonus);
		json.Get("a", ref amount);
		json.Get<ResourceCollection>("c", ref cost);
		json.Get("d", ref description);
	}
}

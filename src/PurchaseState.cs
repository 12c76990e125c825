/// <summary>
/// Reads a purchase's validity flag from the "v" key.
/// </summary>
public class PurchaseState : IJSONEntity {
	public bool valid;

	public void PopulateFromJSON (JSONWrapper json) {
		json.Get("v",ref valid);
	}
}

/// <summary>
/// Holds a fleet's id, owner, target and origin from short JSON keys, plus its added and end dates
/// and flagship flag. Missing ids become empty StringIDs rather than null.
/// </summary>
public class Fleet : IJSONEntity {
	public StringID _id;
	public StringID owner;
    public MongoDate dateAdded = new MongoDate();
	public MongoDate end = new MongoDate();
	public StringID target;
	public StringID from;
	public bool hasFlagship;

	public void PopulateFromJSON (JSONWrapper json) {
		_id = new StringID( json.GetString("_id", string.Empty));		
		owner = new StringID( json.GetString("owner",string.Empty) );
		json.Get<MongoDate>("dd",ref dateAdded);
		json.Get<MongoDate>("e",ref end);
		target = new StringID( json.GetString("t", string.Empty) );
		from = new StringID( json.GetString("f", string.Empty) );
		json.Get("fl", ref hasFlagship);
	}
}

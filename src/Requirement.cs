/// <summary>
/// A condition for a level: "r" a research level, "u" a building level, "e" elite (premium).
/// target names the research or building, so research or building holds its kind.
/// </summary>
public class Requirement : IJSONEntity {
	public string type = string.Empty;
	public string target = string.Empty;
	public Research.Type research;
	public Building.Type building;
	public int level;

	public void PopulateFromJSON( JSONWrapper json ) {
		json.Get( "t", ref type );
		json.Get( "id", ref target );
		research = json.GetEnum( "id", Research.Type.None );
		building = json.GetEnum( "id", Building.Type.None );
		json.Get( "l", ref level );
	}
}

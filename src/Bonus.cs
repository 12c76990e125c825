/// <summary>
/// One bonus of a building or research level: a code (see Level.ReadableString) and an amount,
/// a fraction for percent bonuses.
/// </summary>
public class Bonus : IJSONEntity {
	public string type = string.Empty;
	public float amount;

	/// <summary>
	/// The amount when this bonus has the given code, otherwise 0.
	/// </summary>
	public float GetBonus( string code ) {
		return type == code ? amount : 0;
	}

	public void PopulateFromJSON( JSONWrapper json ) {
		json.Get( "t", ref type );
		json.Get( "a", ref amount );
	}
}

/// <summary>
/// Holds one event entry's id, planet and value, each read with its current value as fallback, and
/// hands the received JSON back unchanged from ConvertToJSON.
/// </summary>
public class EventEntry : IJSONEncodable, IJSONEntity {

	public string _id { get; private set; }
	public string planet { get; private set; }
	public long value { get; private set; }


	private string originalJson = string.Empty;

	public void PopulateFromJSON (JSONWrapper json) {
		originalJson = json.ConvertToJSON ();
		_id = json.GetString ( "_id", _id );
		planet = json.GetString ( "planet", planet );
		value = json.GetLong ( "value", value );
	}

	public string ConvertToJSON () {
		return originalJson;
	}
}

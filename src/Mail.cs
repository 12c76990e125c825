/// <summary>
/// Holds one mail message parsed from JSON, including an optional battle report, and returns the
/// received JSON unchanged from ConvertToJSON.
/// </summary>
public class Mail : IJSONEncodable, IJSONEntity {
	public MongoID _id = new MongoID();
	public StringID fromId;
	public string subject = string.Empty;
	public string message = string.Empty;
    public MongoDate dateAdded = new MongoDate();
	public BattleReport report;
	public int sequence;

	private string originalJSON;

	public void PopulateFromJSON (JSONWrapper json) {
		originalJSON = json.ConvertToJSON();
		json.Get<MongoID>("_id", ref _id);
		fromId = new StringID( json.GetString("f", string.Empty) );
		json.Get("st", ref subject);
		json.Get("m", ref message);
		json.Get<MongoDate>("dd", ref dateAdded);
		report = new BattleReport();
		// report is left null unless Get finds a "report" value.
		if(!json.Get<BattleReport>("report", ref report)) {
			report = null;
		}

		// Decoding runs after reading, so both fields hold DecodeHtmlChars output.
		subject = subject.DecodeHtmlChars();
		message = message.DecodeHtmlChars();

		// Reset before reading, so each parse starts from 0 rather than from an earlier message's
		// value.
		sequence = 0;
		json.Get("sequence", ref sequence);
	}
	public string ConvertToJSON () {
		return originalJSON;
	}
}

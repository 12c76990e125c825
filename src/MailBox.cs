/// <summary>
/// Reads mailbox totals: the mail count, the date of the latest mail and a sequence number.
/// </summary>
public class MailBox : IJSONEntity {
	public int totalMail = 0;
	public MongoDate lastMail = new MongoDate();
	public int sequence;
	
	public void PopulateFromJSON (JSONWrapper json) {
		json.Get("totalMail", ref totalMail);
		json.Get<MongoDate>("lastMail", ref lastMail);
		json.Get("sequence", ref sequence);
	}
}

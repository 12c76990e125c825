/// <summary>
/// One PvP leaderboard row. score falls back to 0 when missing, while id and username fall back to
/// their current values, and ConvertToJSON returns the received JSON verbatim.
/// </summary>
public class PvPLeaderboardItem : IJSONEncodable, IJSONEntity {
	public string _id ;
	public string username;
	public int score;
	
	private string originalJson ;
	public void PopulateFromJSON (JSONWrapper json) {
		originalJson = json.ConvertToJSON();
		_id = json.GetString("_id",_id);
		username = json.GetString ("username", username);
		score = json.GetInt ("score", 0);
	}
	public string ConvertToJSON () {
		return originalJson;
	}
}

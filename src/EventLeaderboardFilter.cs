/*
 * Fetches one page of the current event's leaderboard. Only when no error came back does it store
 * the entries and the "leaderboardMax" value.
 */
using System.Collections.Generic;

public class EventLeaderboardFilter : SpaceRequest {

	public int page { get; private set; }
	public int max { get; private set; }
    public List<EventEntry> leaderboard = new List<EventEntry>();

	public EventLeaderboardFilter(int page) {
		this.page = page;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "events.current");
		form.Add("page", page);
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
		if(error == null) {
			json.Get("leaderboard", ref leaderboard);
			// max is its own fallback, so a reply without the key leaves it unchanged, which is 0
			// for a new request.
			max = json.GetInt("leaderboardMax", max);
		}
	}
}

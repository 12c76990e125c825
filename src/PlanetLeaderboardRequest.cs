/*
 * Loads a page of the planet leaderboard, with pageSize sent as "count". It stores the entries and
 * "leaderboardMax" whether or not error is set.
 */
using System.Collections.Generic;


public class PlanetLeaderboardRequest : SpaceRequest {
	
	public List<Planet> leaderboard = new List<Planet>();
	public int page;
	public int pageSize;
	public int max;
	
	public PlanetLeaderboardRequest(int page, int pageSize) {
		this.page = page;
		this.pageSize = pageSize;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "leaderboard.planet");
		form.Add("count", pageSize.ToString());
		form.Add("page", page.ToString());
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
		json.Get("leaderboard", ref leaderboard);
		json.Get("leaderboardMax", ref max);
	}
}

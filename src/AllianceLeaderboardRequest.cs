/*
 * Requests one page of the alliance leaderboard and stores the parsed alliances, together with the
 * total the server reports under leaderboardMax.
 */
using System.Collections.Generic;

public class AllianceLeaderboardRequest : SpaceRequest {

	public int max;
	public int page;
	public int pageSize;
	public List<Alliance> leaderboard = new List<Alliance>();

	public AllianceLeaderboardRequest(int page, int pageSize) {
		this.page = page;
		this.pageSize = pageSize;
	}

	public override void Populate (AuthWWWForm form) {
		form.Add("cmd", "leaderboard.alliance");
		// pageSize goes out as count, so page 2 with pageSize 20 sends count=20 and page=2.
		form.Add("count", pageSize.ToString());
		form.Add("page", page.ToString());
	}

	public override void OnResult (JSONWrapper json, ClientError error) {
		json.Get<Alliance>("leaderboard", ref leaderboard);
		json.Get("leaderboardMax", ref max);
	}
}

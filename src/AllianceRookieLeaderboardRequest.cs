/*
 * Sends the rookie alliance leaderboard command with no paging fields and parses the returned
 * "leaderboard" list into alliances.
 */
using System.Collections.Generic;

public class AllianceRookieLeaderboardRequest : SpaceRequest {

	public List<Alliance> leaderboard = new List<Alliance>();

	public override void Populate (AuthWWWForm form) {
		form.Add("cmd", "leaderboard.rookieAllaince");
	}

	public override void OnResult (JSONWrapper json, ClientError error) {
		json.Get<Alliance>("leaderboard", ref leaderboard);
	}
}

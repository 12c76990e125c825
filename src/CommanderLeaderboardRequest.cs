/*
 * Loads one page of the commander leaderboard into a list of planets and updates count from the
 * reply. Both fields are read whether or not error is set.
 */
using System.Collections.Generic;

public class CommanderLeaderboardRequest : SpaceRequest {

    public int page;
    public int count = 10;
    public List<Planet> leaderboard = new List<Planet>();

    public CommanderLeaderboardRequest(int page) {
        this.page = page;
    }

    public override void Populate(AuthWWWForm form) {
        form.Add("cmd", "leaderboard.commanders");
        form.Add("page", page.ToString());
    }

    public override void OnResult(JSONWrapper json, ClientError error) {
        json.Get("leaderboard", ref leaderboard);
        // GetInt is given the current count as its fallback. A reply without "count" therefore
        // leaves it at 10 for a new request.
        count = json.GetInt("count", count);
    }
}

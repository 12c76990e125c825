/*
 * Fetches league statistics as two integer lists, ranks and pageRanks, each taken from the reply
 * array of the same name.
 */
using System.Collections.Generic;

public class PlanetLeagueStatsRequest : SpaceRequest {

    public List<int> ranks = new List<int>();
    public List<int> pageRanks = new List<int>();

    public PlanetLeagueStatsRequest() {
    }

    public override void Populate(AuthWWWForm form) {
        form.Add("cmd", "leaderboard.planetLeagueStats");
    }

    public override void OnResult(JSONWrapper json, ClientError error) {
        json.Get("ranks", ref ranks);
        json.Get("pageRanks", ref pageRanks);
    }
}

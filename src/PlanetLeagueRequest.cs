/*
 * Loads one page of the planet league leaderboard into leaderboard. It sends only the page number
 * and reads no maximum or count.
 */
using System.Collections.Generic;

public class PlanetLeagueRequest : SpaceRequest {

    public int page;

    public List<Planet> leaderboard = new List<Planet>();

    public PlanetLeagueRequest(int page) {
        this.page = page;
    }

    public override void Populate(AuthWWWForm form) {
        form.Add("cmd", "leaderboard.planetLeague");
        form.Add("page", page.ToString());
    }

    public override void OnResult(JSONWrapper json, ClientError error) {
        json.Get("leaderboard", ref leaderboard);
    }
}

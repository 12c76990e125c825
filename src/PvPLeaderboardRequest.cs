/*
 * Loads a page of the PvP leaderboard together with its maximum and the active PvP event. PvPEvent
 * decodes the event from the reply's "event" object.
 */
using System.Collections.Generic;


public class PvPLeaderboardRequest : SpaceRequest {
	
	public int page;
	public List<PvPLeaderboardItem> leaderboard = new List<PvPLeaderboardItem>();
	public int max;

    public PvPEvent activeEvent { get; private set; }
	
	public PvPLeaderboardRequest(int page) {
		this.page = page;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "leaderboard.pvp");
		form.Add("page", page.ToString());
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
		json.Get("leaderboard", ref leaderboard);
		json.Get("leaderboardMax", ref max);
        // Replaced on every result with whatever Get returns for "event".
        activeEvent = json.Get<PvPEvent>("event");
	}

    /// <summary>
    /// Holds an event's start and end times, the last winner's ID and the winning score. Only
    /// PopulateFromJSON can set them.
    /// </summary>
    public class PvPEvent : IJSONEntity {
        public PvPEvent() {
        }

        public MongoDate startTime { get; private set; }
        public MongoDate endTime { get; private set; }
        public StringID lastWinner { get; private set; }
        public long winningScore { get; private set; }

        public void PopulateFromJSON(JSONWrapper json) {
            startTime = json.Get<MongoDate>("startTime");
            endTime = json.Get<MongoDate>("endTime");
            // The winner is read from "winningId" and falls back to an empty ID. The score falls
            // back to 0.
            lastWinner = new StringID(json.GetString("winningId", string.Empty));
            winningScore = json.GetLong("winningScore", 0);
        }
    }
}

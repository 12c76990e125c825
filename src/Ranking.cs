/// <summary>
/// Holds ratings and position data from JSON and derives the league page and the movement between
/// positions from them.
/// </summary>
public class Ranking : IJSONEntity {
	public long currentTotalRating;
	public long currentRating;
	private int lastPosition ;
	private int heldPosition ;
	private MongoDate lastPositionUpdate = new MongoDate();

	public void PopulateFromJSON (JSONWrapper json) {
		// Reset to MongoDate(0) so that a response without lpu does not reuse an earlier
		// timestamp.
		lastPositionUpdate = new MongoDate(0);
		json.Get("ra",ref currentRating);
		json.Get("tra",ref currentTotalRating);
		json.Get("lp",ref lastPosition);
		json.Get("lhp",ref heldPosition);
		json.Get<MongoDate>("lpu",ref lastPositionUpdate);
	}

	public int GetLeaguePage () {
		if(!IsPositionValid()) {
			return -1;
		} else {
			return Leagues.RankToLeaguePage(heldPosition);
		}
	}

	private bool IsPositionValid() {
		// The position counts as valid while GetSecondsBetween for the last update stays under
		// 86400 and heldPosition is not -1.
		return  SpaceClient.GetSecondsBetween(lastPositionUpdate) < 60*60*24 && heldPosition!=-1;
	}

	public int GetMovementFrom (int rank, out bool isNew) {
		// isNew is true when lastPosition is -1. Movement is lastPosition minus rank, so going
		// from 10 to 7 gives 3.
		isNew = lastPosition == -1;
		return lastPosition - rank ;
	}
}

using System.Collections.Generic;

/**
 * Data container for research information, such as cost time and gains.
 */
public class ResearchInfo : IJSONEntity {

	public Research.Type type;
	public List<Level> levels = new List<Level>();

	public int maxLevel {
		get {
			// Level 0 occupies index 0, so N entries give levels 0 to N−1; an empty list gives −1.
			return levels.Count-1;
		}
	}

	public void PopulateFromJSON( JSONWrapper json ) {
			// A missing "_id" falls back to Mining.
			type = json.GetEnum< Research.Type >( "_id", Research.Type.Mining );
			json.Get< Level >( "l", ref levels );
	}
}

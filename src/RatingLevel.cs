/*
 * One rating band. JSON supplies only the name and the minimum, while Codex sets maxRating and
 * level after sorting.
 */
using UnityEngine;

public class RatingLevel : IJSONEntity {
	public long minRating;
	public long maxRating;
	public string name;
	public int level;
	
	/// <summary>
	/// Gives the fraction of the way through the band: min 100, max 500 and rating 300 give 0.5.
	/// </summary>
	public float GetProgress( long rating ) {
		return (float)(rating-minRating) / (float)(maxRating-minRating);
	}
	
	/// <summary>
	/// Looks up the band that starts at this band's max. The top band, whose max is int.MaxValue,
	/// gets null.
	/// </summary>
	public RatingLevel next {
		get {
			return Codex.instance.GetLevel(maxRating);
		}
	}

	public void PopulateFromJSON( JSONWrapper json ) {
		json.Get("n", ref name);
		json.Get("min", ref minRating);
	}
	
	public override string ToString ()
	{
		return string.Format ("[RatingLevel: level={0} min={1} max={2} name=" + name + "]", level, minRating, maxRating);
	}
}

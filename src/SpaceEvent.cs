using UnityEngine;
using System;

/// Server side event entity.
/// @ingroup SpaceClientEntities
public class SpaceEvent : IJSONEncodable, IJSONEntity
{
	/// @ingroup Value
	/// Event id, required.
	public string _id { get; private set; }
	
	/// @ingroup Value
	/// Start date, required.
	public MongoDate startDate { get; private set; }
	
	/// @ingroup Value
	/// End date, required
	public MongoDate endDate { get; private set; }
	
	/// @ingroup Value
	/// Event type, required.\n
	/// This can be either "empire" or "pirates"
	public string type { get; private set; }
	
	/// @ingroup Value, Optional
	/// Is the event a Medal based event.\n
	/// Description: Event type.\n
	/// Type: Bool\n
	public bool isMedal { get; private set; }

	/// <summary>
	/// Read from "isAlliance". A missing key gives false.
	/// </summary>
	public bool isAlliance { get; private set; }
	
	/// @ingroup Value
	/// Boolean indicating whether event type is silver.
	/// If the league is silver or not.\n
	/// Description: Event type.\n
	/// Type: Bool\n
	public bool isSilver { get; private set; }

	private string originalJSON;
	
	/// ingroup PopulateMethod
	public void PopulateFromJSON(JSONWrapper json)
	{
		// The raw JSON is kept so ConvertToJSON returns exactly what was received.
		this.originalJSON	 = json.ConvertToJSON();
		this._id			 = json.GetString("_id",       this._id);
		// A missing date becomes MongoDate(0) instead of null, so the comparisons and Pretty calls
		// do not meet null.
		this.startDate 		 = json.Get<MongoDate>("startDate") ?? new MongoDate(0);
		this.endDate 		 = json.Get<MongoDate>("endDate")   ?? new MongoDate(0);
		this.type 			 = json.GetString("type",      this.type);
		this.isMedal 		 = json.GetBool("isMedal",     false);
		this.isAlliance 	 = json.GetBool("isAlliance",  false);
		// Silver means maxLeague equals 3. When the key is missing, the default of 1000 makes it
		// false.
		this.isSilver		 = (json.GetInt("maxLeague",	1000 )== 3);
	}
	/// @ingroup UnusedMethod
	public string	ConvertToJSON()
	{
		return originalJSON;
	}

	public override string ToString ()
	{
		return string.Format ("[SpaceEvent: startDate={0}, endDate={1}, type={2}]", startDate.Pretty(), endDate.Pretty(), type);
	}
}

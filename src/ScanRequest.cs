using System.Collections.Generic;
using System;

using UnityEngine;

/// Base class for scan requests.
/// @ingroup RequestID
public abstract class ScanRequest : SpaceRequest
{
	/// @ingroup Value
	/// Result: The results of the scan.\n
	/// Type: @ref ScanResult
	public	ScanResult	result = new ScanResult();

	/// Constructor.
	protected ScanRequest () {}
	
	///	@ingroup ResultMethod
	public override void OnResult(JSONWrapper json, ClientError error)
	{
		// Replaces result only when the reply has a "scan" entry. The error argument is not looked
		// at here.
		json.Get<ScanResult>("scan", ref result);
	}
}

///	@ingroup SpaceClientEntities
public class ScanResult : IJSONEntity
{
	/// @ingroup Value, Optional
	/// The accuracy (range of 0-1) when the target scans the user making the scan request.\n
	/// Type: Float\n
	/// Default: 0 (No accuracy)
	public	float	accuracy;
	
	public StringID targetId;

	/// @ingroup Value, Optional
	/// Array of @ref Ship entities. \n
	/// Type: Array
	public	List<Ship> ships = new List<Ship>();

	///	@ingroup PopulateMethod
	public void PopulateFromJSON(JSONWrapper json)
	{
		json.Get("accuracy", ref accuracy);
		// Ship lists come as an object keyed by Ship.Type name, not as an array.
		this.ships = Ship.ParseListFromJSON("ships", json);
		// A missing targetId gives a StringID built from an empty string.
		this.targetId = new StringID(json.GetString("targetId", System.String.Empty));
	}
}

/// @ingroup SpaceClientEntities
public class Ship : IJSONEntity
{
	/// @ingroup EnumVal
	public enum Type {
		None,
		Fighter, 
		Corvette, 
		Bomber, 
		Frigate, 
		BattleShip, 
		Carrier, 
		Dreadnaught, 
		Interceptor, 
		Barge,
		Freighter, 
		Cruiser
	};

	/// @ingroup Value
	/// Type of Ship. Requesting which kind of ship this is.\n
	/// Type: Ship.Type
	public Ship.Type	type;

	/// @ingroup Value
	/// Amount of ships.\n
	/// Type: Int
	public int			amount;

	public ShipInfo info {
		get { return Codex.instance.Get(type); }
	}
	
	///	@ingroup PopulateMethod
	public void PopulateFromJSON(JSONWrapper json)
	{
		type	= json.GetEnum<Ship.Type>("type", Ship.Type.None);
		json.Get("amount", ref amount);
	}

	public static List<Ship> ParseListFromJSON(string name, JSONWrapper json)
	{
		JSONWrapper wrapper = new JSONWrapper();
		// If the key is missing, the wrapper stays empty and every lookup below fails, so the list
		// comes back empty.
		json.Get(name, ref wrapper);

		List<Ship> list = new List<Ship>();
		// Output order follows the enum declaration, not the JSON. Each type appears at most once,
		// and None is tried too.
		foreach (Type type in Enum.GetValues(typeof(Ship.Type))) {
			Ship ship = new Ship();
			if (wrapper.Get<Ship>(type.ToString(), ref ship)) {
				list.Add(ship);
			}
		}
		return list;
	}

}

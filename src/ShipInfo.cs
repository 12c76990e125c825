/*
 * Holds one ship type's stats, cost, build requirements and display data, read from short JSON
 * keys. It also builds a list of the enabled ship definitions ordered by cost.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Data container for ship information, including cost and stats
 */
[System.Serializable]
public class ShipInfo : IJSONEntity {
	public enum Catagory {
		Civil,
		Military
	}
	
	public Ship.Type type;
	public string name;
	public int attack;
	public int hull;
	public int shield;
	public int speed;
	public float buildSpeed;
	public int targets;
	public int targetSpeed;
	public int cargo;
	public ResourceCollection cost = new ResourceCollection();
	public List< Requirement > requirements = new List< Requirement >();
	public string description = string.Empty;
	public Catagory catagory = Catagory.Military;
	public bool enabled = true;
	public int rating;
	public int order;

	public ShipInfo() {
		
	}
	
	public void PopulateFromJSON( JSONWrapper json ) {
		// A missing _id leaves the type as None, which GetList skips.
		type = json.GetEnum< Ship.Type >( "_id", Ship.Type.None );
		json.Get( "n", ref name );
		json.Get( "a" , ref attack );
		json.Get( "h" , ref hull );
		json.Get( "sh" , ref shield );
		json.Get( "sp" , ref speed );
		json.Get< ResourceCollection >( "c", ref cost );
		json.Get( "bs", ref buildSpeed );
		json.Get< Requirement >( "r" , ref requirements );
		json.Get( "t", ref targets );
		json.Get( "ts" , ref targetSpeed );
		json.Get( "desc", ref description );
		json.Get( "cargoBay" , ref cargo );
		json.Get( "enabled" , ref enabled );
		json.Get( "ra", ref rating );
		json.Get( "order", ref order );
		catagory = json.GetEnum< Catagory >( "catagory", Catagory.Military );
	}

	/// <summary>
	/// Walks every Ship.Type except None and keeps the definitions that Codex has and that are
	/// enabled. It then sorts them ascending by the nanite value of their cost, so the order
	/// depends on neither enum order nor JSON order.
	/// </summary>
	public static List< ShipInfo> GetList() {
		List< ShipInfo > list = new List< ShipInfo >();
		foreach( Ship.Type id in System.Enum.GetValues( typeof(Ship.Type) ) ) {
			if( id == Ship.Type.None ) continue;
			ShipInfo info = Codex.instance.Get( id );
			if( info != null && info.enabled ) list.Add( info );
		}
		list.Sort( delegate(ShipInfo x, ShipInfo y) {
			return x.cost.GetNaniteValue() < y.cost.GetNaniteValue()  ? -1 : 1;
		});
		return list;
	}
}

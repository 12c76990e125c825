/*
 * Defines a purchasable pack: its type, description, granted resources, display price and sale
 * text, with helpers that turn pack types into product ID strings.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpacePurchase : IJSONEntity{
	public enum Type {
		small_nanites,
		medium_nanites,
		large_nanites,
		elite,
		huge_nanites,
		small_resources,
		massive_nanites,
		speed_bundle
	}
	
	public Type type;
	public string description;
	public ResourceCollection resources;
	public string formattedPrice;
	public string sale;

	public void PopulateFromJSON( JSONWrapper json ) {
		type = json.GetEnum< Type >( "_id", Type.medium_nanites );
		json.Get( "d", ref description );
		// A new collection is created on each load, so the resources never mix with an earlier
		// load's values.
		resources = new ResourceCollection();
		json.Get< ResourceCollection >( "r", ref resources );
		json.Get( "p", ref formattedPrice );
		json.Get( "s", ref sale );
	}
	
	/// <summary>
	/// The ID is the enum member name, so renaming a member changes its product ID.
	/// </summary>
	public static string ProductID( Type type ) {
		return type.ToString();
	}
	
	/// <summary>
	/// Returns an ID for every enum value, including elite, small_resources and speed_bundle.
	/// </summary>
	public static List< string > ProductIDList() {
		List< string > ids = new List< string >();
		foreach( Type type in Type.GetValues( typeof( Type ))) {
			ids.Add( ProductID( type ));
		}
		return ids;
	}
}

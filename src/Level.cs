/*
 * Holds one level's resource cost, time, requirements and bonus list, read from short JSON keys,
 * and turns the bonuses into display text.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Data container for level information - Research
 */
public class Level : IJSONEntity
{
	public ResourceCollection resources = new ResourceCollection();
	public List< Requirement> requirements = new List< Requirement>();
	public List< Bonus > bonus = new List< Bonus >();
	public float time;

	public void PopulateFromJSON( JSONWrapper json ) {
		json.Get< ResourceCollection >( "r", ref resources );
		json.Get( "t", ref time );
		json.Get< Requirement >( "rq", ref requirements);
		// Only the bonus list is emptied before reading. The resources and requirements are passed
		// to the reader as they are.
		bonus.Clear();
		json.Get< Bonus >( "bs", ref bonus );
	}

	/// <summary>
	/// Builds one line per bonus, joined with newlines. An empty bonus list gives "None".
	/// </summary>
	public string ReadableString()
	{
		string text = string.Empty;
		foreach( var entry in bonus )
		{
			// The separator is added before the type is checked, so a type with no case below
			// still adds a newline when text already exists, but no words.
			text += string.IsNullOrEmpty( text ) ? string.Empty : "\n";
			switch( entry.type )
			{
				case "bs" : {
					// Percentage bonuses are fractions scaled by 100 and floored, so 0.25 shows as
					// +25%.
					text += string.Format( "Building build speed +{0}%", Mathf.FloorToInt(entry.amount*100) );
					break;
				}
				case "cs" : {
					text += string.Format( "Ship build speed +{0}%", Mathf.FloorToInt(entry.amount*100) );
					break;
				}
				case "rs" : {
					text += string.Format( "Research speed +{0}%", Mathf.FloorToInt(entry.amount*100) );
					break;
				}
				case "rb" : {
					text += string.Format( "Resource income +{0}%", Mathf.FloorToInt(entry.amount*100) );
					break;
				}
				case "rbc" : {
					text += string.Format( "Plasma income +{0}%", Mathf.FloorToInt(entry.amount*100) );
					break;
				}
				case "rbg" : {
					text += string.Format( "Power income +{0}%", Mathf.FloorToInt(entry.amount*100) );
					break;
				}
				case "rbm" : {
					text += string.Format( "Titanium income +{0}%", Mathf.FloorToInt(entry.amount*100) );
					break;
				}
				case "rbn" : {
					text += string.Format( "Nanite income +{0}%", Mathf.FloorToInt(entry.amount*100) );
					break;
				}
				case "sab" : {
					text += string.Format( "Ship armor +{0}%", Mathf.FloorToInt(entry.amount*100) );
					break;
				}
				case "sdb" : {
					text += string.Format( "Ship damage +{0}%", Mathf.FloorToInt(entry.amount*100) );
					break;
				}
				case "ssb" : {
					text += string.Format( "Ship shields +{0}%", Mathf.FloorToInt(entry.amount*100) );
					break;
				}
				case "sbc" : {
					// Capacity and count bonuses are shown as whole floored amounts with thousands
					// separators, not as percentages.
					text += string.Format( "Plasma max +{0}" , Mathf.FloorToInt(entry.amount).ThousandSeperate() );
					break;
				}
				case "sbm" : {
					text += string.Format( "Titanium max +{0}" , Mathf.FloorToInt(entry.amount).ThousandSeperate() );
					break;
				}
				case "sbg" : {
					text += string.Format( "Power max +{0}" , Mathf.FloorToInt(entry.amount).ThousandSeperate() );
					break;
				}
				case "fleetCap" : {
					text += string.Format( "Fleet max +{0}" , Mathf.FloorToInt(entry.amount).ThousandSeperate() );
					break;
				}
				case "bscanacc" : {
					text += string.Format( "Scan acc +{0}%" , Mathf.FloorToInt(entry.amount*100).ThousandSeperate() );
					break;
				}
				case "bscancost" : {
					text += string.Format( "Scan cost +{0}" , Mathf.FloorToInt(entry.amount).ThousandSeperate() );
					break;
				}
			}
		}
		return bonus.Count == 0 ? "None" : text;
	}
}

/*
 * Describes one mission read from JSON: its goal type, the building or ship it targets, the count
 * required, its reward, whether help is set and its rookie points.
 */
using UnityEngine;

/**
 * Mission data entity
 */
public class Mission : IJSONEntity
{
	public enum MissionType {
		Normal,
		Attack,
		Building,
		Ships
	}
	
	public int id;
	public string title;
	public string description;
	public MissionType type;
	public Building.Type building;
	public Ship.Type ship;
	public int amount = 1;
	public ResourceCollection reward = new ResourceCollection();
	public bool help;
	public int rookiePoints;
	
	public void PopulateFromJSON( JSONWrapper json) {
		json.Get("id", ref id);
		json.Get("title", ref title);
		json.Get("desc", ref description);
		json.Get<ResourceCollection>("r", ref reward);
		// Missing enum keys fall back to Normal and None. amount starts at 1 before it is read.
		type = json.GetEnum<MissionType>("type", MissionType.Normal);
		building = json.GetEnum<Building.Type>("building", Building.Type.None);
		ship = json.GetEnum<Ship.Type>("ship", Ship.Type.None);
		json.Get("amount", ref amount);
		json.Get("help", ref help);
		rookiePoints = json.GetInt("rookiePoints", 0);
	}
	
	public override string ToString ()
	{
		return string.Format ("[Mission id={0} type={1} ]", id, type.ToString());
	}
}

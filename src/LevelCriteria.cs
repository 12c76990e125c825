/*
 * Compares the planet owner's level with a configured level using a text operator read from JSON.
 */
using UnityEngine;
using AssemblyCSharp;

public class LevelCriteria : OperatorCriteria, IJSONEntity, ICriteria {

	public int level = 1000;
	public string op = "=";

	public void Call () {
	}

	public bool IsMet () {
		// The owner level is the left operand. Example: operator ">=" and level 10 is met at owner
		// level 12.
		return SpaceClient.isLoggedIn && StringOperate (op, SpaceClient.planet.ownerLevel.level, level);
	}

	public void PopulateFromJSON (JSONWrapper json) {
		json.Get ("level", ref level);
		// Read from the "operator" key; any unrecognised text falls back to equality in
		// StringOperate.
		json.Get ("operator", ref op);
	}
}

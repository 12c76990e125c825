/*
 * Compares the user's tutorial stage with a configured mission number using a text operator read
 * from JSON.
 */
using UnityEngine;
using AssemblyCSharp;

public class MissionCriteria : OperatorCriteria, IJSONEntity, ICriteria {

	public int mission = 1000;
	public string op = "=";

	public void Call () {
	}

	public bool IsMet () {
		// The tutorial stage is the left operand. Example: operator "<" and mission 5 is met at
		// stage 3 but not at stage 5.
		return SpaceClient.isLoggedIn && StringOperate (op, SpaceClient.user.tutorialStage, mission);
	}

	public void PopulateFromJSON (JSONWrapper json) {
		json.Get ("mission", ref mission);
		json.Get ("operator", ref op);
	}
}

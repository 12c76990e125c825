/*
 * Records one-time milestones as PlayerPrefs flags that are set once and never cleared here.
 */
using UnityEngine;

public class TapjoyAction {

	public static void BuiltShip () {
		if (PlayerPrefs.GetInt ("HasTapjoyCompleted_BuildShip", 0) == 0) {
			PlayerPrefs.SetInt("HasTapjoyCompleted_BuildShip", 1);
		}
	}

	public static void DispatchedFleet (StringID target) {
		// Set only for a fleet sent at the user mission target while the current mission id is 5.
		if (PlayerPrefs.GetInt ("HasTapjoyCompleted_Attack", 0) == 0 && target == User.USER_MISSION && SpaceClient.user.mission != null && SpaceClient.user.mission.id == 5) {
			PlayerPrefs.SetInt("HasTapjoyCompleted_Attack", 1);
		}
	}

	public static void CompleteMission7 () {
		if (PlayerPrefs.GetInt ("HasTapjoyCompleted_Mission7", 0) == 0) {
			PlayerPrefs.SetInt("HasTapjoyCompleted_Mission7", 1);
		}
	}
}

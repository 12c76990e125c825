/*
 * Switches the camera between shot styles. SetMode removes the current shot component, resets
 * field of view to 60, adds the component for the chosen mode and gives it the attacker and
 * defender. The shot components then read those ships in their own Start and Update.
 */
using UnityEngine;

public class BattleCamera : MonoBehaviour {
	public enum Mode {
        FollowAndLook,
        FarLongShot,
        FarShot
    }

	public ShipBattleModel defender;
	public ShipBattleModel attacker;
	private Mode mode;

	private AbstractBattleCameraShot currentCameraScript;

    public void SetMode(Mode mode, ShipBattleModel defender, ShipBattleModel attacker) {
        this.mode = mode;
        this.defender = defender;
        this.attacker = attacker;

        if (currentCameraScript != null) {
            Destroy(currentCameraScript);
            currentCameraScript = null;
        }

        // Reset here because the far long shot narrows field of view every frame and would
        // otherwise leave it narrowed.
        GetComponent<Camera>().fov = 60;

        if (mode == Mode.FollowAndLook) {
		    currentCameraScript = gameObject.AddComponent<BattleCameraFastAttack>();

        } else if (mode == Mode.FarLongShot) {
		    currentCameraScript = gameObject.AddComponent<BattleCameraFarLongShot>();

        } else if (mode == Mode.FarShot) {
            currentCameraScript = gameObject.AddComponent<BattleCameraFarShot>();
        }

	    currentCameraScript.attacker = attacker;
	    currentCameraScript.defender = defender;
    }
}

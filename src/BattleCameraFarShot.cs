/*
 * Each frame, places the camera 1.5 avoidance ranges behind the attacker, away from the defender
 * and one range above, looking at their midpoint.
 */
using UnityEngine;

public class BattleCameraFarShot : AbstractBattleCameraShot {
    void Start() {
        transform.position = center + Random.onUnitSphere * 7;
    }

    void Update() {
        transform.position = attacker.transform.position + between.normalized * attacker.avoidanceRange * 1.5f + attacker.transform.up * attacker.avoidanceRange * 1f;
        transform.LookAt(center);
    }

}

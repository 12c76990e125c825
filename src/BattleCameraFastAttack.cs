/*
 * After movement each frame, keeps the camera 5 units behind the attacker, away from the defender,
 * swaying on sine curves while facing the defender.
 */
using UnityEngine;

public class BattleCameraFastAttack : AbstractBattleCameraShot {

    void Start() {
        transform.position = attacker.transform.position;
    }

    void LateUpdate() {
        transform.LookAt(defender.transform.position);

        transform.position = attacker.transform.position + between.normalized * (5) + new Vector3(0, Mathf.Sin(Time.time * 1) * 3, Mathf.Sin(Time.time * 1.1f) * 2);
    }
}

/*
 * Sits 7 units above the attacker and tracks the defender, narrowing field of view from 60 to 10
 * over half a second, with a ±4 sine sway.
 */
using UnityEngine;

public class BattleCameraFarLongShot : AbstractBattleCameraShot {

    private float time;

    void Start() {
        transform.position = attacker.transform.position + new Vector3(0, 7, 0);
    }

    void Update() {
        time += Time.deltaTime;
        transform.LookAt(defender.transform);
        GetComponent<Camera>().fov = Mathf.Clamp(60 - time * 100, 10, 60) + Mathf.Sin(time) * 4; 
    }
}

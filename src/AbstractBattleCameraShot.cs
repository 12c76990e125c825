/*
 * Base for battle camera shots: holds both ships, with center as their midpoint and between
 * pointing from defender to attacker.
 */
using UnityEngine;

public abstract class AbstractBattleCameraShot : MonoBehaviour {
    public ShipBattleModel defender;
    public ShipBattleModel attacker;

    public Vector3 center { get { return attacker.transform.position + (defender.transform.position - attacker.transform.position) * 0.5f; } }
    public Vector3 between { get { return attacker.transform.position - defender.transform.position; } }
}

/*
 * Moves an object along a chain of MovementPath waypoints: each frame it steers toward pathNext
 * and drives forward, and once it is within minRange it advances the pair with NextPath, reversing
 * direction when the chain gives no next point. An optional banker child is rolled into turns.
 */
using UnityEngine;

public class PlanetVehicle : MonoBehaviour {

    public MovementPath pathStart;

    public MovementPath pathNext;

    public Transform banker;

    public float speed = 2.0f;

    public float damping = 0.9f;

    public float minRange = 0.3f;

    public float maxBank = 30.0f;

    public float turnSpeed = 1.0f;
    
    void Start()
    {
        transform.position = pathStart.transform.position;
        NextPath();
    }
    
    void Update () {
        Vector3 direction = pathNext.transform.position - transform.position;
        float distance = direction.magnitude;

        if(distance < minRange){
            NextPath();
        }
        
        // turn
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(pathNext.transform.position - transform.position), Time.deltaTime * damping);

        // move
        transform.Translate(transform.forward * Time.deltaTime * speed, Space.World);

        if(banker == null){
            return;
        }
        // face forward
        Vector3 normalized = direction.normalized;
        // Bank is the sideways part of the heading to the waypoint: with the waypoint straight to
        // the right the dot product is 1, giving -30 degrees at the default maxBank.
        float bank = maxBank * -Vector3.Dot(transform.right, normalized);
        Quaternion toRotation = Quaternion.LookRotation(normalized);
        
        banker.localRotation = Quaternion.AngleAxis(bank, Vector3.forward);

        transform.rotation = Quaternion.RotateTowards(transform.rotation, toRotation, Time.deltaTime * turnSpeed);
	}

    void NextPath()
    {
        MovementPath newPath = (pathNext == null) ? pathStart.GetNext(pathStart) : pathNext.GetNext(pathStart);

        if (newPath == null)
        {
            // With no further waypoint, swapping start and next sends the vehicle back toward the
            // one it just left.
            newPath = pathStart;
            pathStart = pathNext;
            pathNext = newPath;
        }
        else
        {
            pathStart = (pathNext == null) ? pathStart : pathNext;
            pathNext = newPath;
        }
    }
}

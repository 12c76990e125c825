using UnityEngine;

public class Wave : MonoBehaviour {

	private Vector3 start;
    public Vector3 movement;
    public float speed = 0.1f;

	// Use this for initialization
	void Start () {
		start = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
	    // Oscillates around the starting position by up to movement in each direction; speed 0.1
	    // gives one full cycle about every 63 seconds.
	    transform.localPosition = start + Mathf.Sin(Time.time * speed) * movement;
	}
}

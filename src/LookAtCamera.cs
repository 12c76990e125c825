/*
 * Turns this object each frame to face a camera, defaulting to the one on the object tagged
 * Player.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {

	public Camera cam;

    void Awake() {
        if (cam == null) {
            cam = GameObject.FindGameObjectWithTag("Player").GetComponent<Camera>();
        }
	}
	void LateUpdate () {
		transform.LookAt(cam.transform.position);
	}
}

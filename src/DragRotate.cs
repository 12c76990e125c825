/*
 * Turns drag input into a rotation velocity that decays each frame and spins the target about the
 * world up and left axes.
 */
using UnityEngine;

[RequireComponent(typeof(InputElement))]
public class DragRotate : MonoBehaviour {

    public Transform target;

    private Vector2 rotation = Vector2.zero;

    public InputElement input {
        get {
            return GetComponent<InputElement>();
        }
    }

    private void OnEnable()
    {
        input.inputAction += HandleInputAction;
    }

    void HandleInputAction (InputElement element, InputElement.InputAction action, IInput input)
    {
        // Each drag adds its smoothed movement scaled by 0.002 to the velocity.
        rotation += input.SmoothDeltaMovement() * 0.002f;
    }

    private void OnDisable()
    {
        input.inputAction -= HandleInputAction;
    }
	
	// Update is called once per frame
	void Update () {
        // Keeps 90% of the velocity per frame; after 10 frames about 35% remains (0.9^10 ≈ 0.349).
        rotation *= 0.9f;
        target.RotateAround(Vector3.up, rotation.x);
        target.RotateAround(Vector3.left, rotation.y);        
	}
}

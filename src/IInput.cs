using UnityEngine;

/// <summary>
/// One finger's input as the handlers of an InputElement or CameraInputHandler see it.
/// </summary>
public interface IInput {
	CameraInputHandler GetInputCamera();
	// Screen position in pixels.
	Vector3 GetPosition();
	// True while the finger has stayed near where it went down.
	bool IsConsideredClick();
	Vector2 SmoothDeltaMovement();
}

using System;
using UnityEngine;

/// <summary>
/// Something that can be touched. The CameraInputHandler that owns it (see CameraInputHandler)
/// raises its actions: DOWN when a finger goes down on it, MOVE while the finger moves, and when
/// the finger lifts either UP (over the same element) or OUT (elsewhere). CANCELLED ends a touch
/// that was cleared or cancelled.
/// </summary>
public class InputElement : MonoBehaviour {
	/// <summary>
	/// The scripts name a finished tap in several ways; each of those names is UP.
	/// </summary>
	public enum InputAction {
		DOWN, MOVE, UP, OUT, CANCELLED,
		Up = UP, Release = UP, MouseUp = UP, End = UP, EndInput = UP, Off = UP, Click = UP, SELECT = UP, TAP = UP, Tap = UP
	}

	public event Action<InputElement, InputAction, IInput> inputAction;

	internal void Raise(InputAction action, IInput input) {
		if (inputAction != null) {
			inputAction(this, action, input);
		}
	}

	public void MatchBoxCollider() {
		MatchBoxCollider(0f);
	}

	/// <summary>
	/// Fits the BoxCollider (added if missing) around the renderers of this object and its children,
	/// grown by padding on each side in x and y.
	/// </summary>
	public void MatchBoxCollider(float padding) {
		Vector3 size, center;
		if (!QuadData.Bounds(transform, out size, out center, padding)) {
			return;
		}
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) {
			box = gameObject.AddComponent<BoxCollider>();
		}
		Vector3 scale = transform.lossyScale;
		box.center = transform.InverseTransformPoint(center);
		box.size = new Vector3(Divide(size.x, scale.x), Divide(size.y, scale.y), Divide(size.z, scale.z));
	}

	static float Divide(float a, float b) {
		return Mathf.Approximately(b, 0f) ? a : Mathf.Abs(a / b);
	}
}

/// <summary>
/// A finger tracked by a CameraInputHandler, from the frame it went down to the frame it lifted.
/// </summary>
public class TouchInput : IInput {
	// Moving the finger further than this many pixels from where it went down makes it a drag.
	const float CLICK_DISTANCE = 20f;

	internal InputElement element;

	private CameraInputHandler camera;
	private Vector2 start;
	private Vector2 position;
	private Vector2 smoothDelta = Vector2.zero;
	private bool dragged;
	// A cancelled finger (a window cleared the inputs, or the touch was lost) is no click.
	internal bool cancelled;

	public TouchInput(CameraInputHandler camera, Touch touch) {
		this.camera = camera;
		start = position = touch.position;
	}

	// Takes the finger's new position; true when it moved.
	public bool Track(Touch touch) {
		Vector2 delta = new Vector2(touch.position.x - position.x, touch.position.y - position.y);
		position = touch.position;
		smoothDelta = new Vector2((smoothDelta.x + delta.x) * 0.5f, (smoothDelta.y + delta.y) * 0.5f);
		Vector2 fromStart = new Vector2(position.x - start.x, position.y - start.y);
		if (fromStart.x * fromStart.x + fromStart.y * fromStart.y > CLICK_DISTANCE * CLICK_DISTANCE) {
			dragged = true;
		}
		return delta.x != 0f || delta.y != 0f;
	}

	public CameraInputHandler GetInputCamera() {
		return camera;
	}

	public Vector3 GetPosition() {
		return position;
	}

	public bool IsConsideredClick() {
		return !dragged && !cancelled;
	}

	public Vector2 SmoothDeltaMovement() {
		return smoothDelta;
	}
}

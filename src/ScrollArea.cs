using UnityEngine;

/// <summary>
/// Drags its target (the content) within the area: contentExtents is the content's rect and
/// boundExtents the visible rect, both in the area's local units. Along an axis with content the
/// target is kept so the content covers the bounds; content smaller than the bounds sits at the top
/// (left). isAnchored is true while a finger holds the area.
/// </summary>
[RequireComponent(typeof(InputElement))]
public class ScrollArea : MonoBehaviour {
	public Transform target;
	public Rect boundExtents;
	public Rect contentExtents;

	private bool anchored;

	public bool isAnchored {
		get { return anchored; }
	}

	InputElement input {
		get { return GetComponent<InputElement>(); }
	}

	void OnEnable() {
		input.inputAction += HandleInputAction;
	}

	void OnDisable() {
		input.inputAction -= HandleInputAction;
		anchored = false;
	}

	void HandleInputAction(InputElement element, InputElement.InputAction action, IInput input) {
		if (action == InputElement.InputAction.DOWN) {
			anchored = true;
		} else if (action == InputElement.InputAction.MOVE) {
			float units = input.GetInputCamera().pixelToWorldUnits;
			Vector2 delta = input.SmoothDeltaMovement();
			target.localPosition = Clamp(target.localPosition + new Vector3(delta.x * units, delta.y * units, 0f));
		} else if (action == InputElement.InputAction.UP || action == InputElement.InputAction.OUT || action == InputElement.InputAction.CANCELLED) {
			anchored = false;
		}
	}

	void LateUpdate() {
		target.localPosition = Clamp(target.localPosition);
	}

	public void ScrollToTop() {
		target.localPosition = new Vector3(target.localPosition.x, boundExtents.yMax - contentExtents.yMax, target.localPosition.z);
	}

	// 0 shows the left end of the content, 1 the right end.
	public void ScrollToHorizontal(float amount) {
		float left = boundExtents.xMin - contentExtents.xMin;
		float right = boundExtents.xMax - contentExtents.xMax;
		target.localPosition = Clamp(new Vector3(left + (right - left) * amount, target.localPosition.y, target.localPosition.z));
	}

	Vector3 Clamp(Vector3 position) {
		if (contentExtents.width != 0f) {
			position.x = Limit(position.x, boundExtents.xMax - contentExtents.xMax, boundExtents.xMin - contentExtents.xMin, false);
		}
		if (contentExtents.height != 0f) {
			position.y = Limit(position.y, boundExtents.yMax - contentExtents.yMax, boundExtents.yMin - contentExtents.yMin, true);
		}
		return position;
	}

	// Clamps to [low, high]; when the content is too small for a range, low (top) or high (left).
	static float Limit(float value, float low, float high, bool preferLow) {
		if (low > high) {
			return preferLow ? low : high;
		}
		return Mathf.Clamp(value, low, high);
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the touches seen through this camera into input actions. Each frame it follows every
/// finger in Input.touches: the object under a finger comes from a raycast through the camera, and
/// an InputElement there gets the finger's actions when this handler owns it (the "GUICamera" of
/// the element's scene, or else the first handler in that scene), so one touch reaches an element
/// once however many cameras see it. The handler's own inputAction event gets every action of every
/// finger, with the owned element or null.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraInputHandler : MonoBehaviour {
	// Name of the layer this camera's raycasts look at.
	public string layerMask = "GUI";

	public event Action<InputElement, InputElement.InputAction, IInput> inputAction;

	private static List<CameraInputHandler> all = new List<CameraInputHandler>();
	private Dictionary<int, TouchInput> touches = new Dictionary<int, TouchInput>();

	protected static List<CameraInputHandler> handlers {
		get {
			all.RemoveAll(obj => obj == null);
			return all;
		}
	}

	// World units covered by one screen pixel (orthographic camera).
	public float pixelToWorldUnits {
		get {
			Camera camera = GetComponent<Camera>();
			return camera.pixelHeight > 0 ? camera.orthographicSize * 2f / camera.pixelHeight : 0f;
		}
	}

	// Stops or restarts the camera drawing; input is switched with enabled.
	public void PauseRendering(bool pause) {
		GetComponent<Camera>().enabled = !pause;
	}

	// Ends every finger this handler follows with CANCELLED.
	public void ClearInputs() {
		List<TouchInput> cleared = new List<TouchInput>(touches.Values);
		touches.Clear();
		foreach (TouchInput touch in cleared) {
			Send(touch, InputElement.InputAction.CANCELLED);
		}
	}

	protected virtual bool acceptsInput {
		get { return true; }
	}

	protected void Awake() {
		handlers.Add(this);
	}

	protected void OnDestroy() {
		all.Remove(this);
	}

	protected void Update() {
		if (!acceptsInput) {
			return;
		}
		Touch[] current = Input.touches;
		// Fingers that went away while this handler was not looking are cancelled.
		List<int> gone = new List<int>(touches.Keys);
		foreach (Touch touch in current) {
			gone.Remove(touch.fingerId);
		}
		foreach (int fingerId in gone) {
			TouchInput lost = touches[fingerId];
			touches.Remove(fingerId);
			Send(lost, InputElement.InputAction.CANCELLED);
		}

		foreach (Touch touch in current) {
			TouchInput input;
			touches.TryGetValue(touch.fingerId, out input);
			if (touch.phase == TouchPhase.Began) {
				input = new TouchInput(this, touch);
				touches[touch.fingerId] = input;
				input.element = ElementAt(touch.position);
				Send(input, InputElement.InputAction.DOWN);
			} else if (input == null) {
				continue;
			} else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
				if (input.Track(touch)) {
					Send(input, InputElement.InputAction.MOVE);
				}
			} else if (touch.phase == TouchPhase.Ended) {
				touches.Remove(touch.fingerId);
				input.Track(touch);
				if (input.element != null && ElementAt(touch.position) != input.element) {
					Send(input, InputElement.InputAction.OUT);
				} else {
					Send(input, InputElement.InputAction.UP);
				}
			} else {
				touches.Remove(touch.fingerId);
				Send(input, InputElement.InputAction.CANCELLED);
			}
		}
	}

	void Send(TouchInput input, InputElement.InputAction action) {
		if (action == InputElement.InputAction.CANCELLED) {
			input.cancelled = true;
		}
		if (input.element != null) {
			input.element.Raise(action, input);
		}
		if (inputAction != null) {
			inputAction(input.element, action, input);
		}
	}

	// The enabled, active InputElement under a screen point that this handler owns, or null.
	InputElement ElementAt(Vector3 screenPosition) {
		int layer = LayerMask.NameToLayer(layerMask);
		RaycastHit hit;
		if (!Physics.Raycast(GetComponent<Camera>().ScreenPointToRay(screenPosition), out hit, Mathf.Infinity, layer < 0 ? ~0 : 1 << layer)) {
			return null;
		}
		InputElement element = hit.collider.GetComponent<InputElement>();
		if (element == null) {
			element = hit.collider.GetComponentInParent<InputElement>();
		}
		if (element == null || !element.enabled || !element.gameObject.activeInHierarchy || Owner(element) != this) {
			return null;
		}
		return element;
	}

	static CameraInputHandler Owner(InputElement element) {
		Transform root = element.transform.root;
		Transform guiCamera = root.FindChild("GUICamera");
		CameraInputHandler owner = guiCamera != null ? guiCamera.GetComponent<CameraInputHandler>() : null;
		if (owner == null) {
			CameraInputHandler[] found = root.GetComponentsInChildren<CameraInputHandler>(true);
			owner = found.Length > 0 ? found[0] : null;
		}
		return owner;
	}
}

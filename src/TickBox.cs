/*
 * Toggles a tick object on each completed click. The tick object's active state is the only place
 * the value is stored.
 */
using UnityEngine;

[RequireComponent(typeof(InputElement))]
public class TickBox : MonoBehaviour {

	public GameObject tick;

	/// <summary>
	/// Looks up the component on every access; RequireComponent keeps it present.
	/// </summary>
	public InputElement input {
		get {
			return GetComponent<InputElement> ();
		}
	}

	void Start () {
		UpdateDisplay ();
	}

	void OnEnable () {
		input.inputAction += HandleInputAction;
	}

	void OnDisable () {
		input.inputAction -= HandleInputAction;
	}

	void UpdateDisplay() {
		// Reassigning the value pushes the tick's current state through the setter again.
		selected = selected;
	}
	
	void HandleInputAction (InputElement element, InputElement.InputAction action, IInput input) {
		if (action != InputElement.InputAction.Off)
			return;
		
		// Only a release counted as a click toggles, so drags over the box do not.
		if (!input.IsConsideredClick())
			return;
		
		selected = !selected;
		UpdateDisplay ();
	}

	public bool selected {
		get { return tick.activeSelf; }
		set { tick.SetActive (value); }
	}
}

/*
 * Turns a click on the required InputElement into an onSelected event carrying the configured
 * building type; the handler is attached only while the component is enabled.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(InputElement))]
public class BuildingSelector : MonoBehaviour {
	public event Action<Building.Type> onSelected		;
	public InputElement input{ get { return GetComponent<InputElement>();}}
	public Building.Type type;

	void OnEnable(){
		input.inputAction += HandleInputAction;
	}

	void OnDisable(){
		input.inputAction -= HandleInputAction;
	}

	void HandleInputAction (InputElement element, InputElement.InputAction action, IInput input){
		// Only a release that counts as a click fires the event; presses and other releases are
		// ignored.
		if(action != InputElement.InputAction.Up || !input.IsConsideredClick()){
			return;
		}
		if(onSelected != null){
			onSelected(type);
		}
	}
}

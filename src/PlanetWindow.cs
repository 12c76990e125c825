/*
 * A planet screen that, when enabled, collects every BuildingSelector beneath it and opens the
 * building info view for whichever building is clicked.
 */
using UnityEngine;

public class PlanetWindow : Window {
	public BuildingSelector[] buildings;

	void OnEnable(){
		// The selectors are collected on each enable, so OnDisable unsubscribes exactly the set
		// that was subscribed.
		buildings = GetComponentsInChildren<BuildingSelector>();
		foreach(var item in buildings){
			item.onSelected += HandleBuildingSelected;
		}
	}

	void HandleBuildingSelected(Building.Type type){
		myManager.getWindowOfType<GameWindow>().SwapView<BuildingInfoWindow>("BuildingInfoWindow", (newWindow) =>{
			newWindow.type = type;
		});
	}

	void OnDisable(){
		foreach(var item in buildings){
			item.onSelected -= HandleBuildingSelected;
		}
	}
}

/*
 * Shown when the planet has no shipyard. While enabled it listens for building updates and
 * switches the fleet window to the build view once a shipyard exists.
 */
using System;
using UnityEngine;

public class NoShipyardView : SubWindow {
	
	public FleetWindow fleetWindow;
	
	void OnEnable(){
		
		GameWindow.OnBuildingUpdated += HandleShipyardUpdated;
	}
	
	void OnDisable(){
		
		GameWindow.OnBuildingUpdated -= HandleShipyardUpdated;
	}
	
	void HandleShipyardUpdated (Building.Type type)
	{
		// Updates for other building types are ignored.
		if (type != Building.Type.ShipYard)
			return;

		Building shipYard = SpaceClient.planet.GetBuilding (Building.Type.ShipYard);
		if (shipYard != null) {
			fleetWindow.ShowBuildView ();
		}
	}

}

/*
 * Top-level fleet window that switches between the build, dispatch, flight and colour sub-views
 * through its menu. The build entry picks one of three views based on the shipyard: missing, busy
 * (status set) or free. Refresh moves off the busy view once the shipyard frees up. Menu buttons
 * are added in OnEnable and removed by the same labels in OnDisable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FleetWindow : BaseWindow {
	public const string ActiveButtonText = "Active";
	public const string BuildButtonText = "Build";
	public const string ColourButtonText = "Fleet Colour";
	
	public Planet target;
	public BuildView buildView;
	public DispatchView dispatchView;
	public FlightView flightView;
	public NoShipyardView noShipyardView;
	public LoadBuildingBusyView shipyardBusyView;
	public FleetColourView fleetColourView;



	protected override void Start ()
	{
		base.Start ();

		ShowBuildView ();
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();

		// Add returns the created button, and the handler is attached to that button's input
		// event.
		menu.Add (BuildButtonText,PanelMenu.Position.TopLeft).inputAction+=HandleBuildButtonAction;
		menu.Add (ActiveButtonText,PanelMenu.Position.TopLeft).inputAction+= HandleFlightViewButtonAction;
		menu.Add (ColourButtonText,PanelMenu.Position.TopLeft).inputAction+= HandleColourButtonAction;
	}

	void HandleColourButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.UP)
			return;		

		ViewColourView ();
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		
		menu.Remove (BuildButtonText).inputAction-= HandleBuildButtonAction;
		menu.Remove (ActiveButtonText).inputAction-= HandleFlightViewButtonAction;
		menu.Remove (ColourButtonText).inputAction-= HandleColourButtonAction;
	}
	
	void HandleFlightViewButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.UP)
			return;		
		
		ViewFlightView ();
	}

	void HandleDispatchButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.UP)
			return;		
		
		ViewDispatchView ();
	}

	void HandleBuildButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.UP)
			return;		
		
		ShowBuildView ();
	}

	
	public void ViewColourView(){
		menu.Select (ColourButtonText);
		
		views.View (fleetColourView);
	}

	public DispatchView ViewDispatchView(){
		// Dispatch has no menu button; the view is returned so a caller can configure it.
		menu.Select (string.Empty);

		views.View (dispatchView);

		return dispatchView;
	}
	
	public void ViewFlightView(){
		menu.Select (ActiveButtonText);
		
		views.View (flightView);
	}
	
	public void ShowBuildView(){
		menu.Select (BuildButtonText);

		Building shipYard = SpaceClient.planet.GetBuilding (Building.Type.ShipYard);
		if (shipYard == null) {
			views.View (noShipyardView);		
		}else if(shipYard.status!=null){
			views.View (shipyardBusyView);
		}else{
			views.View (buildView);
		}
	}
	
	/// <summary>
	/// Only leaves the busy view; other views are untouched, and nothing happens without a
	/// shipyard.
	/// </summary>
	void HandlePlanetUpdated ()
	{
		Building shipYard = SpaceClient.planet.GetBuilding (Building.Type.ShipYard);
		if (shipYard == null)
			return;

		// end of building, so display no longer busy
		if (views.currentView == shipyardBusyView) {
			ShowBuildView();
		}
	}

	public override void Refresh ()
	{
		base.Refresh ();

		HandlePlanetUpdated ();

	}
}

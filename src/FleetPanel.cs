/*
 * Shows one fleet row: an owner label, plus countdown text chosen by whether the fleet is the
 * player's own and where it is heading. The scan button appears only for other players' fleets.
 * Update shows nothing until SetFleet has been called.
 */
using System;
using UnityEngine;

public class FleetPanel : SubWindow {

	public TextMesh etaText;
	public TextMesh typeText;
	public InputElement scanButton;

	Fleet fleet;

	public void SetFleet(Fleet fleet){
		this.fleet = fleet;

		scanButton.gameObject.SetActive(fleet.owner!=SpaceClient.user._id);
	}

	void Update(){
		if (fleet == null)
			return;

		// secondsLeft only selects the label; the displayed time comes from the local-time
		// difference below.
		int secondsLeft = Mathf.FloorToInt (SpaceClient.GetSecondsBetween(fleet.end));

		// For example, 125 seconds left gives 2 minutes with a 5-second remainder, shown as
		// "2:05".
		TimeSpan ts = SpaceClient.GetLocalTime (fleet.end) - DateTime.Now;
		int minutes = Mathf.FloorToInt((float)ts.TotalMinutes);
		ts = ts.Subtract(TimeSpan.FromMinutes(minutes));
		int seconds = Mathf.FloorToInt((float)ts.TotalSeconds);
		
		string timeRemain = minutes+":"+(seconds.ToString().ZeroPadLeft(2));

		if (fleet.owner != SpaceClient.user._id) {
			typeText.text = "Attack from: "+fleet.owner.ToString();
			etaText.text = secondsLeft <= 0 ? "Attack incoming" : "Attack incoming "+timeRemain;
		}else{
			typeText.text = "Your attack fleet";

			// An own fleet targeting the home planet is returning.
			if(fleet.target == SpaceClient.planet._id){
				etaText.text = secondsLeft <= 0 ? "Docking" : "Return in "+timeRemain;
			}else{
				etaText.text = secondsLeft <= 0 ? "Attacking" : "Arrival in "+timeRemain;
			}
		}
	}

	void OnEnable(){
		scanButton.inputAction+= HandleScanButtonAction;
	}

	void OnDisable(){
		scanButton.inputAction-= HandleScanButtonAction;
	}

	void HandleScanButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{

		// Opens the scan on the release of a click, so it fires once per tap.
		if (!input.IsConsideredClick() || action != InputElement.InputAction.UP)
			return;

		ScanWindow.Show (fleet._id, ScanWindow.ScanType.Fleet);
	}

}

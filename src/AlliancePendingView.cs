/*
 * Sends an alliance leave request behind a loading overlay when the cancel button is tapped.
 */
using UnityEngine;

public class AlliancePendingView : SubWindow {

	public InputElement cancelButton;

	void OnEnable (){
		cancelButton.inputAction += HandleLeaveButtonAction;
	}

	void OnDisable (){
		cancelButton.inputAction -= HandleLeaveButtonAction;
	}

	void HandleLeaveButtonAction (InputElement element, InputElement.InputAction action, IInput input){
		if(action != InputElement.InputAction.TAP || input.IsConsideredClick() == false){ return; }

		LoadingWindow.Show("Leaving...", () => {
			SpaceClient.Send<AllianceLeaveRequest>(new AllianceLeaveRequest(), (request, error) => {
				// Runs whether or not the request failed, closing the overlay and reopening the
				// player's alliance view.
				LoadingWindow.Hide();
				WindowManager.defaultManager.getWindowOfType<AllianceWindow>().ViewMyAlliance();
			});
		});
	}
}

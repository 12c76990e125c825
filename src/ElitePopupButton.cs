/*
 * On a release that counts as a click, shows the elite upsell window, but only to a logged-in
 * player whose planet is not premium.
 */
using UnityEngine;

[RequireComponent(typeof(InputElement))]
public class ElitePopupButton : MonoBehaviour {

	public InputElement input { get { return GetComponent<InputElement>(); } }

	private void OnEnable() {
		input.inputAction += HandleInputAction;
	}

	private void OnDisable() {
		input.inputAction -= HandleInputAction;
	}

	private void HandleInputAction(InputElement element, InputElement.InputAction action, IInput input) {
		
		if (action != InputElement.InputAction.UP || !input.IsConsideredClick()) {
			return;
		}


		// Logged-out players and premium planets get nothing.
		if (!SpaceClient.isLoggedIn || SpaceClient.planet.IsPremium()) {
			return;
		} 

		AlertEliteWindow.Show();
	       
	}

   
}

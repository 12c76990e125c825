/*
 * Runs a modal notice window about the account. The static Show turns off global camera input and
 * loads the window once. The close button's release calls Hide, which turns camera input back on
 * and closes the window. The handler is subscribed in OnEnable and removed in OnDisable, so it is
 * attached only while the window is active.
 */
using UnityEngine;
using AssemblyCSharp;

public class AlertAccountWindow : Window {

	public InputElement closeButton;

	void OnEnable () {
		closeButton.inputAction += HandleCloseButtonAction;
	}

	void HandleCloseButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		// Acts only on the Off phase (release), so a press alone does not close the window.
		if (action != InputElement.InputAction.Off)
			return;

		Hide ();
	}
	
	void OnDisable () {
		closeButton.inputAction -= HandleCloseButtonAction;
	}

	public static void Show () {
		// Nothing happens while another window is loading or when no user is logged in.
		if (WindowManager.defaultManager.isLoading)
			return;
		if (!SpaceClient.isLoggedIn)
			return;
		
		GlobalCameraInputHandler.SetEnabled (false);
		// Clears pending inputs on every camera input handler, since the predicate accepts all, so
		// a touch already in progress does not carry on under the window.
		GlobalCameraInputHandler.FindAll (obj=>true).ForEach (obj=>obj.ClearInputs());
		AlertAccountWindow alertWindow = WindowManager.defaultManager.getWindowOfType<AlertAccountWindow> ();
		// Only one instance is loaded. If one is already open, camera input is still turned off
		// again above.
		if (alertWindow == null) {
			WindowManager.defaultManager.LoadWindow<AlertAccountWindow> ("AlertAccountWindow", window => {

			});
		}
	}
	
	static void Hide () {
		// Undoes the SetEnabled(false) from Show; this runs even when no window is found.
		GlobalCameraInputHandler.SetEnabled (true);
		AlertAccountWindow alertWindow = WindowManager.defaultManager.getWindowOfType<AlertAccountWindow> ();
		if (alertWindow != null)
			alertWindow.Close ();
	}
}

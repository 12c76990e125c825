/*
 * Lets the player save the current galaxy labels to the server, or load a saved map over them,
 * each after a yes/no confirmation. The button handlers ignore anything but clicks and do nothing
 * while busy. Choosing yes runs LoadNow or SaveNow, which set isBusy, send the request and
 * refresh. The response callbacks show any error and clear isBusy. Refresh runs every frame from
 * Update: while busy it hides both buttons and shows the busy text, and when no map is saved it
 * hides the load button.
 */
using UnityEngine;
using System;

public class OptionsView : SubWindow {
	public InputElement saveMapButton;
	public InputElement loadMapButton;
	/// <summary>
	/// Set by LoadNow and SaveNow and cleared only in OnSave and OnLoad, so only one save or load
	/// request can be in flight.
	/// </summary>
	bool isBusy;
	public TextMesh busyText;

	void OnEnable() {
		saveMapButton.inputAction += OnSaveButtonAction;
		loadMapButton.inputAction += OnLoadButtonAction;
	}

	void OnDisable() {
		saveMapButton.inputAction -= OnSaveButtonAction;
		loadMapButton.inputAction -= OnLoadButtonAction;
	}
	
	void OnLoadButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.Click) {
			return;
		}

		if(isBusy) {
			return;
		}

		if(SpaceClient.planet.mapSave == null) {
			return;
		}

		var text = SpaceClient.planet.mapSave.Pretty();
		// Only the text before the first space of the pretty-printed save is shown.
		var confirmation = "Do you want to load the galaxy map that you saved on " + text.Substring(0, text.IndexOf(" ")) + "?\nWarning: This will overwrite your current galaxy labels.";
		// The "no" choice is an empty callback, so only "yes" does anything (it runs LoadNow).
		AlertWindow.ShowYesNo(confirmation, () => {}, LoadNow);
	}

	void OnSaveButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.Click) {
			return;
		}

		if(isBusy) {
			return;
		}

		string confirmation = "Do you want to save your current galaxy map to the server?";
		if(SpaceClient.planet.mapSave != null) {
			var text = SpaceClient.planet.mapSave.Pretty();
			confirmation += "\nWarning: This will overwrite the map you saved on " + text.Substring(0, text.IndexOf(" "));
		}

		AlertWindow.ShowYesNo(confirmation, () => {}, SaveNow);
	}

	void Update() {
		Refresh();
	}

	public override void Refresh () {
		base.Refresh();

		loadMapButton.gameObject.SetActive(!isBusy);
		saveMapButton.gameObject.SetActive(!isBusy);
		busyText.gameObject.SetActive(isBusy);

		if(!isBusy) {
			if(SpaceClient.planet.mapSave == null) {
				loadMapButton.gameObject.SetActive(false);
			} else {
				loadMapButton.gameObject.SetActive(true);
			}
		}

		// The save button sits at x -3.5 beside the load button when both are visible, and moves
		// to x 0 when load is hidden.
		saveMapButton.transform.localPosition = new Vector3(loadMapButton.gameObject.activeSelf ? -3.5f : 0, saveMapButton.transform.localPosition.y, saveMapButton.transform.localPosition.z);
	}

	void LoadNow() {
		isBusy = true;
		busyText.text = "LOADING MAP...";
		SpaceClient.Send(new GalaxyLoadRequest(), OnLoad);
		Refresh();
	}

	void SaveNow() {
		isBusy = true;
		busyText.text = "SAVING MAP...";
		// Sends every interest point from GalaxyWindow, parsed, together with the player's planet
		// id.
		SpaceClient.Send(new GalaxySaveRequest(GalaxyWindow.interestPoints.ParseAll(), SpaceClient.planet._id), OnSave);
		Refresh();
	}

	void OnSave(GalaxySaveRequest request, ClientError error) {
		// Busy is cleared either way; a failure is shown to the user.
		if(error != null) {
			AlertWindow.Show(error.description);
		}
		isBusy = false;
		Refresh();
	}

	void OnLoad(GalaxyLoadRequest request, ClientError error) {
		// Local labels are replaced only when the server returned data, but ClearAll still runs on
		// an open GalaxyWindow; a failure is shown to the user.
		if(error != null) {
			AlertWindow.Show(error.description);
		}
		if(request.data != null) {
			GalaxyWindow.interestPoints.LoadAll(request.data);
		}
		isBusy = false;
		Refresh();
		var galaxyWindow = WindowManager.defaultManager.getWindowOfType<GalaxyWindow>();
		if(galaxyWindow != null) {
			galaxyWindow.ClearAll();
		}
	}
}

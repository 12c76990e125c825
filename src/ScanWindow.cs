/*
 * Modal window for scanning a planet or fleet. Static Show stores the target in the static id and
 * type, disables global camera input and loads the window; once it loads, Scan shows the cost view
 * when the planet has a sensor array and the no-array view otherwise. ScanResultsView reads the
 * static target, so it must be set before a scan is sent. Static Hide turns camera input back on
 * and closes any open instance.
 */
using UnityEngine;
using System;
using SPACE;
using SPACE.Networking;

public class ScanWindow : Window {
	//close the window
	public Button closeButton;

	public ScanResultsView resultsView;
	public ScanNoArrayView noArrayView;
	public ScanCostView costView;

	/// <summary>
	/// Shared by every instance and overwritten by each Show that gets past its checks.
	/// </summary>
	static public StringID id;
	static public ScanType type;

	public enum ScanType
	{
		Planet,
		Fleet
	}

	//open the scan window for the given target unless one is already open
	public static void Show(StringID id, ScanType type)
	{
		if (WindowManager.defaultManager.isLoading)
			return;

		// Camera input is disabled and pending inputs are cleared before the open-window check, so
		// this happens even when the call returns early there.
		GlobalCameraInputHandler.SetEnabled(false);
		GlobalCameraInputHandler.FindAll(delegate(GlobalCameraInputHandler obj)
		{
			return true;
		}).ForEach(delegate(GlobalCameraInputHandler obj)
		{
            obj.ClearInputs();
        });

		ScanWindow window = WindowManager.defaultManager.getWindowOfType<ScanWindow>();
		// Only one scan window at a time; a second call leaves the stored target unchanged.
		if (window != null)
			return;

		ScanWindow.id = id;
		ScanWindow.type = type;

		WindowManager.defaultManager.LoadWindow<ScanWindow>("ScanWindow", delegate(ScanWindow scanWindow)
		{
			scanWindow.Scan();
		});

	}

	private void OnEnable()
	{
		closeButton.input.inputAction += HandleButtonAction;
	}

	public void Scan()
	{
		resultsView.Hide();
		noArrayView.Hide();
		if (SpaceClient.planet.GetBuilding(Building.Type.SensorArray) != null)
			costView.Show();
		else
			noArrayView.Show();
	}

	private void HandleButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		//only selecting so force input is up
		if (action != InputElement.InputAction.Up)
			return;

		// Only the close button's Up action closes the window; the input's click test is not used
		// here.
		if (element == closeButton.input)
			Hide();
	}

	private void OnDisable()
	{
		closeButton.input.inputAction -= HandleButtonAction;
	}

	public static void Hide()
	{
		// Camera input is turned back on even when no scan window is open.
		GlobalCameraInputHandler.SetEnabled(true);
		ScanWindow window = WindowManager.defaultManager.getWindowOfType<ScanWindow>();
		if(window != null)	window.Close();
	}
}

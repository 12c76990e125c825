/*
 * Shown when the planet has no sensor array; its button closes the scan window and swaps the game
 * window to the building info for the sensor array.
 */
using UnityEngine;

public class ScanNoArrayView : SubWindow
{
	public InputElement viewButton;

	private void OnEnable()
	{
		viewButton.inputAction += HandleViewButtonAction;
	}

	private void HandleViewButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		//only selecting so force input is up
		if (action != InputElement.InputAction.Up)
			return;
		
		if (!input.IsConsideredClick())
			return;
		
		// ScanWindow.Hide also turns global camera input back on before the game window swaps
		// views.
		ScanWindow.Hide();
		
		GameWindow.gameWindow.SwapView<BuildingInfoWindow>("BuildingInfoWindow", delegate(BuildingInfoWindow newWindow)
		                                                   {
			newWindow.type = Building.Type.SensorArray;
		});
	}

	private void OnDisable()
	{
		viewButton.inputAction -= HandleViewButtonAction;
	}
}

/*
 * A popup showing how many nanites the missing resources are worth, with the choice to convert
 * them or buy more. Show turns off camera input and clears pending inputs, then reuses an open
 * instance or loads one, and fills it through SetRequirement. Closing, converting and a successful
 * store purchase all go through the static Hide, which turns camera input back on and closes the
 * window.
 */
using UnityEngine;

public class NotEnoughResourcesWindow : Window {
	public Button closeButton;
	public Button convertButton;
	public PurchasePanel purchasePanel;
	public TextMesh nanitesRequiredText;
	Convert actionOnConvert;

	public delegate void OnLoaded();
	public delegate void Convert();

	public static void Show(ResourceCollection required, Convert actionOnConvert){
		// While the manager is loading, no popup appears and camera input is left unchanged.
		if(WindowManager.defaultManager.isLoading){
			return;
		}
		GlobalCameraInputHandler.SetEnabled(false);
		GlobalCameraInputHandler.FindAll(obj => true).ForEach(obj => obj.ClearInputs());
		var window = WindowManager.defaultManager.getWindowOfType<NotEnoughResourcesWindow>();
		if(window != null){
			window.SetRequirement(required, actionOnConvert);
		}
		else{
			WindowManager.defaultManager.LoadWindow<NotEnoughResourcesWindow>("NotEnoughResourcesWindow", (NotEnoughResourcesWindow newWindow) => {
				newWindow.SetRequirement(required, actionOnConvert);
			});
		}
	}

	public void SetRequirement(ResourceCollection required, Convert actionOnConvert){
		this.actionOnConvert = actionOnConvert;
		// The minimum purchase is looked up for a collection holding only the requirement's nanite
		// value, and the purchase panel shows that purchase's type.
		ResourceCollection tempRequired = new ResourceCollection();
		tempRequired.nanites = required.GetNaniteValue();
		var purchase = Codex.instance.GetMiniumPurchase(tempRequired);
		purchasePanel.UpdateType(purchase.type);
		nanitesRequiredText.text = required.GetNaniteValue().ThousandSeperate();
		// Convert is enabled only when the planet holds at least the required nanites; otherwise
		// the amount is shown in error style.
		convertButton.Set(SpaceClient.planet.resources.nanites >= required.GetNaniteValue() ? Button.State.Up : Button.State.Disabled, false);
		if(convertButton.currentState == Button.State.Disabled){
			nanitesRequiredText.text = nanitesRequiredText.text.SetError(true);
		}
		else{
			nanitesRequiredText.text = nanitesRequiredText.text.SetError(false);
		}
	}

	void OnEnable(){
		closeButton.input.inputAction += HandleCloseButtonAction;
		StoreManager.OnPurchaseSuccess += HandlePurchaseSuccess;
		convertButton.input.inputAction += HandleConvertButtonAction;
	}

	void HandleConvertButtonAction(InputElement element, InputElement.InputAction action, IInput input){
		if(action == InputElement.InputAction.Up){
			// Disabling the component runs OnDisable, which unsubscribes all handlers, so further
			// input can't trigger a second convert.
			enabled = false;
			if(actionOnConvert != null){
				// The convert callback runs before the window closes.
				actionOnConvert();
			}
			Hide();
		}
	}

	void HandlePurchaseSuccess (StorePurchase purchase)
	{
		Hide();
	}

	void HandleCloseButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action == InputElement.InputAction.Up){
			enabled = false;
			Hide();
		}
	}

	void OnDisable(){
		closeButton.input.inputAction -= HandleCloseButtonAction;
		StoreManager.OnPurchaseSuccess -= HandlePurchaseSuccess;
		convertButton.input.inputAction -= HandleConvertButtonAction;
	}

	/// <summary>
	/// Looks up the open instance through the manager instead of using this, and turns camera input
	/// back on even when no window is found.
	/// </summary>
	static void Hide(){
		GlobalCameraInputHandler.SetEnabled(true);
		var window = WindowManager.defaultManager.getWindowOfType<NotEnoughResourcesWindow>();
		if(window != null){
			window.Close();
		}
	}
}

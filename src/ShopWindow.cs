/*
 * Shop window that shows its buy view each time it is enabled; the other overrides only pass
 * through to BaseWindow.
 */
using UnityEngine;
using SPACE;

public class ShopWindow : BaseWindow
{
	public ShopBuyView buyView;

	protected override void OnEnable()
	{
		base.OnEnable();
		views.View(buyView);
	}

	private void HandleBuyButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		//only selecting so force input is up
		if (action != InputElement.InputAction.Up)
			return;
		if (input.IsConsideredClick() == false)
			return;

		views.View(buyView);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	public override void CloseButtonPressed()
	{
		base.CloseButtonPressed();
	}
}

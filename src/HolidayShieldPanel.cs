using UnityEngine;
using SPACE;
using SPACE.Networking;

/// <summary>
/// Holiday shield: a fixed nanite cost and a recharge period before it can be bought again.
/// </summary>
public class HolidayShieldPanel : MonoBehaviour
{
	public TextMesh durationText;
	public TextMesh naniteCostText;

	public Button buyButton;

	private void OnEnable()
	{
		buyButton.input.inputAction += HandleBuyButtonAction;
	}

	private void OnDisable()
	{
		buyButton.input.inputAction -= HandleBuyButtonAction;
	}

	void Update()
	{
		naniteCostText.text = Codex.instance.SHIELD_HOLIDAY_NANITES.ThousandSeperate();
		float recharge = RechargeTime();
		if (recharge < 0)
			durationText.text = ((int)(Codex.instance.SHIELD_HOLIDAY_DURATION / 60f / 60f / 24f)).ThousandSeperate() + " days protection";
		else
		{
			// Partial days round up, e.g. 1.2 days remaining shows "Available 2 days."
			durationText.text = "Available " + ((int)(recharge / 60 / 60 / 24) + 1) + " days.";
		}
	}

	//return a value in seconds, if negative we don't need to wait for the shield anymore.
	float RechargeTime()
	{
		// Last holiday shield start minus now, in whole seconds before the float recharge period is
		// added; negative means it can be bought.
		return (SpaceClient.planet.holidayShield.sec - MongoDate.NowUTC.sec + Codex.instance.SHIELD_HOLIDAY_RECHARGE);
	}

	private void DoPurchase()
	{
		LoadingWindow.Show("Activating Shield..", delegate
		{
			SpaceClient.Send(new BuyHolidayShieldRequest(SpaceClient.planet._id), delegate(BuyHolidayShieldRequest request, ClientError error)
			{
				if (error == null)
				{
					LoadingWindow.Hide();
					Rawplot.FindAndTrack("buy_holidayshield");
				}
				else
					LoadingWindow.SetCloseMessage(error.description);
			});
		});
	}

	private void AttemptPurchase()
	{
		// The purchase runs only after the player confirms; the first delegate leaves the decline
		// path with nothing to do.
		AlertWindow.ShowYesNo("Activate holiday shield?\nOne use per year.", delegate { },  delegate
		{
			DoPurchase();
		});
	}

	private void HandleBuyButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		//only selecting so force input is up
		if (action != InputElement.InputAction.Up)
			return;
		if (input.IsConsideredClick() == false)
			return;
		
		// Availability is checked before cost, so a recharging shield is never offered for
		// purchase.
		if (RechargeTime() >= 0)
			AlertWindow.Show("You cannot set a holiday shield until it's available");
		else if (!(SpaceClient.planet.resources.nanites >= Codex.instance.SHIELD_HOLIDAY_NANITES))
			NotEnoughResourcesWindow.Show(new ResourceCollection() { nanites = Codex.instance.SHIELD_HOLIDAY_NANITES}, AttemptPurchase);
		else
			AttemptPurchase();
	}
}

/*
 * Shows one of three sub-views from the planet's shield state (buy when not active, recharging,
 * otherwise the current shield) and checks each frame so a state change refreshes the view.
 */
using UnityEngine;
using SPACE;
using SPACE.Networking;

public class ShieldsWindow : BaseWindow
{
	public BuyShieldsView shieldsView;
	public CurrentShieldView hasShieldView;
	public ShieldRechargingView rechargingView;

	private Planet.ShieldState shieldLastState;

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	protected override void OnEnable()
	{
		base.OnEnable ();
	}

    void Update()
    {
        // Compares with the state stored at the last Refresh, so a shield starting, expiring or
        // finishing its recharge switches views without another trigger.
        if (shieldLastState != SpaceClient.planet.HasShield())
            Refresh();
    }

    public override void Refresh()
	{
		base.Refresh();
		if (SpaceClient.planet.HasShield() == Planet.ShieldState.NotActive)
			views.View (shieldsView);
		else if (SpaceClient.planet.HasShield() == Planet.ShieldState.Recharging)
			views.View (rechargingView);
		else
			views.View (hasShieldView);

		shieldLastState = SpaceClient.planet.HasShield();
	}
}

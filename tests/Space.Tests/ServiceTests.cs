/*
 * Covers services behind the windows: an alert with yes and no buttons, an alert group that opens
 * only when its settings criteria hold, and store purchases. A purchase is expected to reach the
 * server only once the billing stub has accepted it.
 */
using UnityEngine;
using Xunit;

/// <summary>Windows opened through WindowManager, alert groups from the settings, and the store.</summary>
public class ServiceTests {
	[Fact]
	public void AlertWindowButtonClosesItAndRunsTheCallback () {
		Game.Boot();
		bool yes = false, no = false;
		// The alert is shown only after the window manager stops loading, waiting up to 5 s for
		// that.
		Assert.True(EngineHost.RunUntil(() => !WindowManager.defaultManager.isLoading, 5f));
		// The first action sets no and the second sets yes, so the asserts below show that the yes
		// button runs the second callback.
		Assert.True(AlertWindow.ShowYesNo("Leave the system?", () => no = true, () => yes = true));
		Game.WaitFor("AlertWindow");
		Assert.Contains("Leave the system?", Game.Screen());
		Game.Tap("AlertWindow/yesButton");
		Assert.True(yes);
		Assert.False(no);
		Assert.Null(Game.Find("AlertWindow"));
		// Closing the alert is expected to hand camera input back to the game.
		Assert.True(GlobalCameraInputHandler.isEnabled());
	}

	[Fact]
	public void AlertGroupOpensOnlyWhenItsCriteriaHold () {
		Game.Boot("Deneb");
		Game.Settle();
		Assert.True(GameWindow.CanOpenAlertWindows());
		// The settings' ProfileWindow group offers the account form to a commander without an email.
		SpaceClient.user.email = "deneb@example.org";
		GameWindow.TryTriggerAlert("ProfileWindow");
		Game.Wait(1f);
		Assert.Null(Game.Find("AlertAccountWindow"));
		SpaceClient.user.email = null;
		GameWindow.TryTriggerAlert("ProfileWindow");
		Game.WaitFor("AlertAccountWindow");
	}

	[Fact]
	public void UnpaidPurchaseSendsNothingAndPaidOneIsValidated () {
		Game.Boot("Mira");
		string product = SpacePurchase.ProductIDList()[0];
		// No billing acceptance is armed yet, so Add succeeds but no purchase request is expected
		// and nothing is written to the purchase cache.
		Assert.True(SpaceStoreManager.Add(new PurchaseRequest.PurchaseInfo(SpaceClient.user._id, SpaceClient.planet._id, product)));
		Game.Wait(2f);
		Assert.False(Game.ServerSaw("cmd=purchase"));
		Assert.DoesNotContain(product, PlayerPrefs.GetString("SpacePurchaseCache", ""));

		// AcceptNext arms the billing stub so the next purchase is paid with that receipt.
		Device.Billing.AcceptNext("receipt-1");
		Assert.True(SpaceStoreManager.Add(new PurchaseRequest.PurchaseInfo(SpaceClient.user._id, SpaceClient.planet._id, product)));
		Assert.True(EngineHost.RunUntil(() => Game.ServerSaw("cmd=purchase"), 10f));
	}
}

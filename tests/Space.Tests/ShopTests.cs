using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ShopTests {
	readonly ITestOutputHelper output;
	public ShopTests (ITestOutputHelper output) { this.output = output; }

	// Closes the help panels and the server's welcome alert that come up over a window the first time.
	static void CloseHelp () {
		for (int n = 0; n < 6; n++) {
			Game.Wait(0.5f);
			if (Game.Find("AlertItemWindow") != null) {
				Game.Tap("AlertItemWindow/leftButton");
				continue;
			}
			GameObject help = Game.Find("HelpWindow");
			string panel = null;
			for (int i = 0; help != null && i < help.transform.childCount; i++) {
				if (help.transform.GetChild(i).name.EndsWith("Help(Clone)")) panel = "HelpWindow/" + help.transform.GetChild(i).name + "/closeButton";
			}
			if (panel == null || Game.Find(panel) == null) return;
			Game.Tap(panel);
		}
	}

	// Opens a menu window from GameWindow's button and closes what comes up over it.
	static void Open (string button, string window) {
		CloseHelp();
		Game.Tap("GameWindow/" + button);
		Game.WaitFor(window);
		CloseHelp();
	}

	// Taps a tab of GameWindow's panel menu by its label (the menu's buttons are all "prefab(Clone)").
	static void TapMenu (string label) {
		Transform row = Game.Find("GameWindow/menu/topLeftContainer").transform;
		for (int i = 0; i < row.childCount; i++) {
			if (row.GetChild(i).gameObject.activeSelf && row.GetChild(i).GetComponentInChildren<TextMesh>().text == label) row.GetChild(i).name = label;
		}
		Game.Tap("GameWindow/menu/topLeftContainer/" + label);
	}

	static bool Saw (string text, float seconds = 5f) {
		return EngineHost.RunUntil(() => Game.ServerSaw(text), seconds);
	}

	[Fact]
	public void ShopBuysPackOnlyWhenPaidAndRedeemsPromoCode () {
		Game.Boot("Vega");
		Open("shopButton", "ShopWindow");
		Assert.Contains("Medium Nanites", Game.Screen());
		Game.Tap("ShopWindow/packs/medium_nanites/buyButton");
		Game.Wait(2f);
		Assert.False(Game.ServerSaw("cmd=purchase"));
		Assert.Equal("loading..", Game.Find("ShopWindow/packs/medium_nanites/costText").GetComponent<TextMesh>().text);
		Device.Billing.AcceptNext("receipt-1");
		Game.Tap("ShopWindow/packs/medium_nanites/buyButton");
		Assert.True(Saw("cmd=purchase planetId=planet-vega userId=vega type=medium_nanites receipt=receipt-1"));
		Game.Type("ShopWindow/promoCodePanel/codeInput", "STARS");
		Game.Tap("ShopWindow/promoCodePanel/submitButton");
		Assert.True(Saw("cmd=reward.promoCode promoCode=STARS"));
		Game.Wait(1f);
		Assert.Contains("Promo code accepted.", Game.Screen());
	}

	[Fact]
	public void FlagshipInventoryEquipsOwnedItemAndBuysAnother () {
		Game.Boot("Deneb");
		Open("flagShipButton", "FlagShipWindow");
		Game.Tap("FlagShipWindow/flagshipView/equipButtonA");
		Assert.Contains("Mining Drone", Game.Screen());
		output.WriteLine(Game.Screen());
		Game.Tap("FlagShipWindow/inventoryView/panel/equipButton");
		foreach (string l in Game.serverLog) output.WriteLine(l);
		Assert.True(Saw("cmd=inventory.equip"));
		Game.Wait(1f);
		Game.Tap("FlagShipWindow/inventoryView/panel(Clone)/buyButton");
		Game.WaitFor("NotEnoughResourcesWindow");
		output.WriteLine(Game.Screen());
		Game.Tap("NotEnoughResourcesWindow/convertButton");
		Assert.True(Saw("cmd=inventory.buy"));
		foreach (string l in Game.serverLog) output.WriteLine(l);
	}

	[Fact]
	public void ShieldGeneratorOpensShieldsToBuyOne () {
		Game.Boot("Altair");
		CloseHelp();
		Game.Tap("PlanetWindow/shieldGenerator/input");
		Game.WaitFor("ShieldsWindow");
		CloseHelp();
		Assert.Contains("8 hours protection", Game.Screen());
		Game.Tap("ShieldsWindow/shieldsView/panel/buyButton");
		Assert.True(Saw("cmd=shield.buy"));
		Game.Wait(1f);
		Game.Tap("ShieldsWindow/holidayShieldPanel/buyButton");
		Game.Wait(1f);
		output.WriteLine(Game.Screen());
		foreach (string l in Game.serverLog) output.WriteLine(l);
	}

	[Fact]
	public void MissionWindowClaimsCompletedMission () {
		Game.Boot("Spica");
		Open("tutorialButton", "MissionWindow");
		Assert.Contains("Escort duty", Game.Screen());
		Game.Tap("MissionWindow/redeemButton");
		Assert.True(Saw("cmd=reward.mission"));
		Game.Wait(1f);
		output.WriteLine(Game.Screen());
		foreach (string l in Game.serverLog) output.WriteLine(l);
	}

	[Fact]
	public void DailyRewardIsRedeemed () {
		Game.Boot("Mira");
		Open("dailyRewardButton", "DailyRewardWindow");
		Assert.Contains("Day: 2", Game.Screen());
		Game.Tap("DailyRewardWindow/redeemButton");
		Assert.True(Saw("cmd=reward.daily"));
		Game.Wait(1f);
		output.WriteLine(Game.Screen());
	}

	[Fact]
	public void CommanderChoicesGoWithNextRequest () {
		Game.Boot("Castor");
		Open("flagShipButton", "FlagShipWindow");
		TapMenu("Captain");
		CloseHelp();
		output.WriteLine(Game.Screen());
		Game.Tap("FlagShipWindow/commanderView/giveAttackButton");
		Game.Tap("FlagShipWindow/commanderView/useDefenseButton");
		output.WriteLine(Game.Screen());
		Assert.Contains("11/13", Game.Screen());
		Assert.Null(Game.Send(new PlanetRequest()));
		Assert.True(Game.ServerSaw("updateExpSpendAttack=11 updateCommander=1"));
		foreach (string l in Game.serverLog) output.WriteLine(l);
	}

	[Fact]
	public void FeedbackIsSent () {
		Game.Boot("Pollux");
		Open("feedbackButton", "FeedbackWindow");
		TapMenu("Feedback");
		CloseHelp();
		Game.Type("FeedbackWindow/feedbackView/textInputButton", "More ships please");
		Game.Tap("FeedbackWindow/feedbackView/sendButton");
		Assert.True(Saw("cmd=feedback"));
		Game.Wait(1f);
		output.WriteLine(Game.Screen());
		foreach (string l in Game.serverLog) output.WriteLine(l);
	}
}

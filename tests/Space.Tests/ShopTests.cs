/*
 * Runs the store and reward flows end to end. The flows cover the shop's packs and promo code,
 * flagship inventory, shields, missions, daily reward, commander choices and feedback. Each test
 * taps through windows by path and then checks the server log with Saw. Saw polls the log until
 * the text appears or its timeout runs out, so a request sent a few frames after a tap still
 * counts. The feedback test swaps the server's canned reply through AccountTests.Serve and
 * restores the default reply in a finally block.
 */
using UnityEngine;
using Xunit;

public class ShopTests {
	static bool Saw (string text, float seconds = 5f) {
		// Polls for up to seconds of engine time, 5 by default, and returns false if the text
		// never shows up.
		return EngineHost.RunUntil(() => Game.ServerSaw(text), seconds);
	}

	[Fact]
	public void ShopBuysPackOnlyWhenPaidAndRedeemsPromoCode () {
		Game.Boot("JgShop");
		Game.Open("shopButton", "ShopWindow");
		Assert.Contains("Medium Nanites", Game.Screen());
		Game.Tap("ShopWindow/packs/medium_nanites/buyButton");
		Game.Wait(2f);
		Assert.False(Game.ServerSaw("cmd=purchase"));
		// The pack's price label is still shown after the unpaid tap.
		Assert.Equal("$4.99", Game.Find("ShopWindow/packs/medium_nanites/costText").GetComponent<TextMesh>().text);
		Device.Billing.AcceptNext("receipt-1");
		Game.Tap("ShopWindow/packs/medium_nanites/buyButton");
		// The whole purchase line is matched, including the receipt armed by AcceptNext on the
		// line above.
		Assert.True(Saw("cmd=purchase planetId=planet-jgshop userId=jgshop type=medium_nanites receipt=receipt-1"));
		Game.Type("ShopWindow/promoCodePanel/codeInput", "STARS");
		Game.Tap("ShopWindow/promoCodePanel/submitButton");
		Assert.True(Saw("cmd=reward.promoCode promoCode=STARS"));
		Game.Wait(1f);
		Assert.Contains("Promo code accepted.", Game.Screen());
	}

	[Fact]
	public void FlagshipInventoryEquipsOwnedItemAndBuysAnother () {
		Game.Boot("JgFlagship");
		Game.Open("flagShipButton", "FlagShipWindow");
		Game.Tap("FlagShipWindow/flagshipView/equipButtonA");
		Game.Settle();
		Assert.Contains("Mining Drone", Game.Screen());
		Game.Tap("FlagShipWindow/inventoryView/panel/equipButton");
		// The match ends at "username", so whatever value follows it is not checked.
		Assert.True(Saw("cmd=inventory.equip planetId=planet-jgflagship itemType=miningDrone username"));
		Game.Wait(1f);
		// The Build Drone costs more than the planet has, so the nanite offer comes up first.
		Game.Tap("FlagShipWindow/inventoryView/panel(Clone)/buyButton");
		Game.WaitFor("NotEnoughResourcesWindow");
		Game.Tap("NotEnoughResourcesWindow/convertButton");
		Assert.True(Saw("cmd=inventory.buy planetId=planet-jgflagship itemType=buildDrone useNanites=true"));
		Game.Wait(1f);
		// Once bought, the row offers equip instead of buy.
		Assert.True(Game.Find("FlagShipWindow/inventoryView/panel(Clone)/equipButton").activeSelf);
		Assert.False(Game.Find("FlagShipWindow/inventoryView/panel(Clone)/buyButton").activeSelf);
	}

	[Fact]
	public void ShieldGeneratorOpensShieldsToBuyOne () {
		Game.Boot("Altair");
		Game.Settle();
		Game.Tap("PlanetWindow/shieldGenerator/input");
		Game.WaitFor("ShieldsWindow");
		Game.Settle();
		Assert.Contains("8 hours protection", Game.Screen());
		Game.Tap("ShieldsWindow/shieldsView/panel/buyButton");
		Assert.True(Saw("cmd=shield.buy"));
		Game.Wait(1f);
		// Each second either side of the end of the 30-day recharge shows its side, whatever the clock's low bits
		// (a float sum of the dates is off by up to 64 s).
		for (int age = 2592000 - 64; age <= 2592000 + 64; age++) {
			// This skips ages 2591999, 2592000 and 2592001, where the result sits on the boundary
			// itself.
			if (Mathf.Abs(age - 2592000) < 2) continue;
			// The holiday shield date is set age seconds in the past, so for example age 2591998
			// expects "Available 1 days." and age 2592002 expects "7 days protection".
			SpaceClient.planet.holidayShield = new MongoDate(MongoDate.NowUTC.sec - age);
			// One short frame lets the window refresh its duration text before it is read.
			EngineHost.Frame(0.01f);
			Assert.Equal(age < 2592000 ? "Available 1 days." : "7 days protection", Game.Text("ShieldsWindow/holidayShieldPanel/durationText"));
		}
		Game.Tap("ShieldsWindow/holidayShieldPanel/buyButton");
		Game.Wait(1f);
	}

	[Fact]
	public void MissionWindowClaimsCompletedMission () {
		Game.Boot("Spica");
		Game.Settle();
		// The mission guidance on the main view points first at the unread mail.
		Assert.Contains("We have new mail", Game.Screen());
		Game.Open("tutorialButton", "MissionWindow");
		Assert.Contains("Escort duty", Game.Screen());
		Game.Tap("MissionWindow/redeemButton");
		Assert.True(Saw("cmd=reward.mission"));
		Game.Wait(1f);
		// An unfinished mission's window points at its objective, then the planet view at its building.
		SpaceClient.user.tutorialStage = 0;
		SpaceClient.user.tutorialCompleted = false;
		SpaceClient.user.mailBox.totalMail = 0;
		Game.Tap("GameWindow/closeButton");
		Game.Open("tutorialButton", "MissionWindow");
		Assert.Contains("Mission Objective", Game.Screen());
		Game.Tap("GameWindow/closeButton");
		Assert.Contains("Select the building", Game.Screen());
		// A building below the view pins the arrow to the bottom edge.
		Transform arrow = Game.Find("GameWindow/MissionGuidance/arrow").transform;
		// The arrow starts at the origin and the mission's building is moved far below the view.
		// After 3 s the arrow is expected 5 to 6 units below the GUI camera.
		arrow.position = new Vector3(0, 0, 10);
		Game.Find("PlanetWindow/" + SpaceClient.user.mission.building).transform.position = new Vector3(0, -100, 10);
		Game.Wait(3f);
		Assert.InRange(arrow.position.y - Game.Find("GameWindow/GUICamera").transform.position.y, -6f, -5f);
		// A marker of this mission shows only in the tutorial state it was placed for.
		GameObject marker = new GameObject("marker");
		// MissionToggled switches the marker's first child, which is this arrow object.
		new GameObject("arrow").transform.parent = marker.transform;
		MissionToggled toggled = marker.AddComponent<MissionToggled>();
		toggled.missionID = SpaceClient.user.mission.id;
		toggled.hasSeenMissionPage = true;
		Game.Wait(0.1f);
		Assert.True(marker.transform.GetChild(0).gameObject.activeSelf);
		// With onceComplete set, the marker's tutorial state no longer matches, so the arrow
		// hides.
		toggled.onceComplete = true;
		Game.Wait(0.1f);
		Assert.False(marker.transform.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void DailyRewardIsRedeemed () {
		Game.Boot("Mira");
		Game.Open("dailyRewardButton", "DailyRewardWindow");
		Assert.Contains("Day: 2", Game.Screen());
		Game.Tap("DailyRewardWindow/redeemButton");
		Assert.True(Saw("cmd=reward.daily"));
		Game.Wait(1f);
	}

	[Fact]
	public void CommanderChoicesGoWithNextRequest () {
		Game.Boot("Castor");
		Game.Open("flagShipButton", "FlagShipWindow");
		Game.TapTab("Captain");
		Game.Settle();
		Game.Tap("FlagShipWindow/commanderView/giveAttackButton");
		Game.Tap("FlagShipWindow/commanderView/useDefenseButton");
		// One attack point spent brings the counter to 11 of 13.
		Assert.Contains("11/13", Game.Screen());
		Game.Open("fleetsButton", "FleetWindow");
		Game.TapTab("Fleet Colour");
		Game.Settle();
		Game.Tap("FleetWindow/fleetColourView/FleetColourButton");
		// Both choices made above go with this planet request, in contrast with the sign-out test,
		// where they are dropped.
		Assert.Null(Game.Send(new PlanetRequest()));
		Assert.True(Game.ServerSaw("updateExpSpendAttack=11 updateCommander=1"));
		Assert.True(Game.ServerSaw("updateColour=ffffff"));
	}

	[Fact]
	public void FeedbackIsSent () {
		// A server whose commanders outlive its restart below.
		AccountTests.Serve();
		Game.Boot("Pollux");
		SendFeedback();
		Assert.True(Saw("cmd=feedback"));
		Assert.Contains("Thank you for your feedback", Game.Screen());
		// A send the server refuses says why instead.
		try {
			// The canned reply is an error with description "Feedback is closed". The client is
			// restarted so it is reloaded to the planet view against that reply.
			AccountTests.Serve("feedback", "{\"error\": {\"code\": 5, \"desc\": \"Feedback is closed\"}}");
			Game.Relaunch();
			EngineHost.LoadScene("InitWindow");
			Game.WaitFor("PlanetWindow");
			SendFeedback();
			Assert.Contains("Feedback is closed", Game.Screen());
			Assert.DoesNotContain("Thank you", Game.Screen());
		} finally {
			// Restores the default server reply even if an assert above fails.
			AccountTests.Serve();
		}
	}

	/// <summary>
	/// Opens the feedback tab, types a fixed message, sends it and waits a second. Callers check
	/// the outcome.
	/// </summary>
	static void SendFeedback () {
		Game.Open("feedbackButton", "FeedbackWindow");
		Game.TapTab("Feedback");
		Game.Settle();
		Game.Type("FeedbackWindow/feedbackView/textInputButton", "More ships please");
		Game.Tap("FeedbackWindow/feedbackView/sendButton");
		Game.Wait(1f);
	}
}

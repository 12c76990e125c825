using System;
using UnityEngine;
using Xunit;

public class FleetTests {
	// Taps the child of parent that shows the label (children copied from one prefab are alike by name).
	static void TapLabel (string parent, string label) {
		Game.Tap(parent + "/@" + label);
		Game.Settle();
	}

	static bool Shows (string text) {
		return Game.Screen().Contains(text);
	}

	[Fact]
	public void DispatchFromGalaxyAndFollowFlights () {
		Game.Boot("JcFleet");
		Game.Settle();
		Game.Tap("GameWindow/galaxyButton");
		Game.Settle();
		Game.Tap("GalaxyWindow/labelPrefab(Clone)");
		Game.Settle();
		// The system's planets, NPC bases first; the first panel's attack button aims the dispatch at the pirates.
		Game.Tap("GalaxyPlanetWindow/planetPrefab(Clone)/attackButton");
		Game.Settle();
		// A panel per ship type, the template's left out.
		Assert.Contains("== FleetWindow\nCorvette\n5\n", Game.Screen());
		Game.Type("FleetWindow/dispatchView/prefab(Clone)/dispatchAmountInput", "3");
		Game.Tap("FleetWindow/dispatchView/dispatchButton");
		Game.Settle();
		Assert.True(Game.ServerSaw("cmd=dispatch planetId=planet-jcfleet ships={\"ships\":[{\"type\":\"Corvette\",\"amount\":3}]} targetId=planet-pirates-1"));
		Assert.True(Shows("Your attack fleet\n"), Game.Screen());
		Assert.True(Shows("Arrival in 9:5"));
		Assert.True(Shows("Attack from: zara"));
		Assert.True(Shows("Active Fleets: 1/5"));
		// A fleet the last planet did not have brings the incoming attack notice 2 s later.
		Game.Send(new Ask("test.incoming"));
		Game.Wait(3f);
		Assert.True(Shows("Incoming attack fleet from kato!"), Game.Screen());
	}

	[Fact]
	public void HumanCheckAfterManyDispatchesSendsBotBan () {
		Game.Boot("JcBot");
		Game.Settle();
		// Back to the dispatch view through the galaxy each time, as after every dispatch the flights show.
		for (int i = 0; i <= 31; i++) {
			foreach (string path in new[] { "GameWindow/galaxyButton", "GalaxyWindow/labelPrefab(Clone)", "GalaxyPlanetWindow/planetPrefab(Clone)/attackButton" }) {
				Game.Tap(path);
				Game.Settle();
			}
			if (i == 31) break;
			Game.Type("FleetWindow/dispatchView/prefab(Clone)/dispatchAmountInput", "1");
			Game.Tap("FleetWindow/dispatchView/dispatchButton");
			Game.Settle();
		}
		// The 32nd visit asks to tap one of two words.
		string prompt = Game.Find("AlertWindow/messageText").GetComponent<TextMesh>().text;
		Assert.StartsWith("To prove you are human, tap the", prompt);
		string[] words = prompt.Split(' ', '\n');
		string word = words[words.Length - 2];
		// The word buttons' labels are the window's own text fields, beside the buttons.
		Game.Tap(Game.Find("AlertWindow/yesButtonText").GetComponent<TextMesh>().text == word ? "AlertWindow/yesButton" : "AlertWindow/noButton");
		Game.Settle();
		// The requested word passes the check; the other reports a fail and leaves for the planet.
		Assert.True(Game.ServerSaw("cmd=botBan planetId=planet-jcbot success=true"), Game.Screen());
		Assert.NotNull(Game.Find("FleetWindow/dispatchView/dispatchButton"));
	}

	[Fact]
	public void GalaxyPicksPlanetsAndSavesLoadsMap () {
		Game.Boot("JcGalaxy");
		Game.Settle();
		Game.Tap("GameWindow/galaxyButton");
		Game.Settle();
		Assert.True(Game.ServerSaw("cmd=galaxy x=500 y=500"));
		Assert.True(Shows("X:501 Y:499"), Game.Screen());
		Game.Tap("GalaxyWindow/labelPrefab(Clone)");
		Game.Settle();
		Assert.Contains("== GalaxyPlanetWindow\nX:500\nY:500\npirates\njcgalaxy\n", Game.Screen());

		Game.Tap("GameWindow/profileButton");
		Game.Settle();
		TapLabel("GameWindow/menu/topLeftContainer", "Options");
		Assert.False(Game.Find("ProfileWindow/optionsView/loadMapButton").activeSelf);
		Game.Tap("ProfileWindow/optionsView/saveMapButton");
		Game.Tap("AlertWindow/yesButton");
		Game.Settle();
		Assert.True(Game.ServerSaw("cmd=galaxy.save data= planetId=planet-jcgalaxy"));
		Game.Tap("ProfileWindow/optionsView/loadMapButton");
		Assert.True(Shows("that you saved on " + DateTime.Now.ToString("yyyy-MM-dd") + "?"), Game.Screen());
		Game.Tap("AlertWindow/yesButton");
		Game.Settle();
		Assert.True(Game.ServerSaw("cmd=galaxy.load"));
		Assert.True(Shows("X:501 Y:499"), Game.Screen());
	}

	[Fact]
	public void ScanIncomingFleet () {
		Game.Boot("JcScan");
		Game.Settle();
		Game.Tap("GameWindow/fleetsButton");
		Game.Settle();
		TapLabel("GameWindow/menu/topLeftContainer", "Active");
		Assert.True(Shows("Attack from: zara"), Game.Screen());
		Game.Tap("FleetWindow/flightView/item(Clone)/scanButton");
		Game.Settle();
		Assert.Contains("== ScanWindow\n100\n50%\n", Game.Screen());
		Game.Tap("ScanWindow/costView/scanButton");
		Game.Settle();
		Assert.True(Game.ServerSaw("cmd=scan.fleet planetId=planet-jcscan targetId=fleet-zara-1"));
		Assert.True(Shows("Fighter: <color=\"#ff8000\">30</color>\nBomber: <color=\"#ff8000\">6</color>"), Game.Screen());
		// Another player's profile, here from the chat, scans their planet.
		Game.Tap("ScanWindow/closeButton");
		Game.Tap("GameWindow/chatButton");
		Game.Settle();
		Game.Tap("ChatWindow/container/target/@zara/profileButton");
		Game.Settle();
		Game.Tap("UserProfileWindow/scanButton");
		Game.Tap("ScanWindow/costView/scanButton");
		Game.Settle();
		Assert.True(Game.ServerSaw("cmd=scan.planet planetId=planet-jcscan targetId=planet-other"));
		Assert.True(Shows("Fighter: <color=\"#ff8000\">12</color>\nCorvette: <color=\"#ff8000\">4</color>"), Game.Screen());
	}

	[Fact]
	public void FailedScanShowsTheError () {
		AccountTests.Serve();
		Game.Boot("JcScanFail");
		Game.Settle();
		Game.Tap("GameWindow/fleetsButton");
		Game.Settle();
		TapLabel("GameWindow/menu/topLeftContainer", "Active");
		Game.Tap("FleetWindow/flightView/item(Clone)/scanButton");
		Game.Settle();
		try {
			AccountTests.Serve("scan.fleet", "{\"error\": {\"code\": 5, \"desc\": \"The fleet is out of range.\"}}");
			Game.Tap("ScanWindow/costView/scanButton");
			Assert.True(Shows("The fleet is out of range."), Game.Screen());
			Assert.False(Shows("No Ships detected"));
		} finally {
			AccountTests.Serve();
		}
	}

	[Fact]
	public void ReadAndReplayBattleReport () {
		Game.Boot("JcBattle");
		Game.Settle();
		Game.Tap("GameWindow/mailButton");
		Game.Settle();
		Game.Tap("MailWindow/mailboxView/item(Clone)/reportButton");
		Game.Settle();
		Assert.True(Shows("Battle VS pirates"), Game.Screen());
		Assert.DoesNotContain("Exception", Game.Logged(() => Game.Tap("ViewBattleReportWindow/viewBattleOptionButton")));
		Game.Settle();
		Assert.NotNull(Game.Find("BattleWindow"));
		// One exchange every 5 seconds, each told in a caption line.
		Assert.True(EngineHost.RunUntil(() => Shows("Your 10 Fighters"), 10f), Game.Screen());
		// The defenders marked to die keep their death timers, and a shot flies along its aim.
		Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectsOfType(typeof(DeathEffect)).Length > 0, 5f));
		Transform muzzle = new GameObject("muzzle").transform;
		muzzle.position = new Vector3(1000f, 0f, 0f);
		WeaponManager.instance.Fire(muzzle, Vector3.right, false, 1f);
		EngineHost.Frame(0.1f);
		Assert.Contains(WeaponManager.instance.GetComponentsInChildren<Transform>(true), shot => Vector3.Distance(shot.position, new Vector3(1009f, 0f, 0f)) < 0.01f);
		Assert.True(EngineHost.RunUntil(() => Shows("pirates's 5 Fighters"), 10f), Game.Screen());
		// After the last exchange and the result, the replay hands back to the report.
		Assert.True(EngineHost.RunUntil(() => Game.Find("ViewBattleReportWindow") != null, 60f), Game.Screen());
		Game.Settle();
		Assert.True(Shows("Fighter: 8\nKilled: 8"), Game.Screen());
	}
}

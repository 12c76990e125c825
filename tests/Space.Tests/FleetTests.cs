using System;
using UnityEngine;
using Xunit;

public class FleetTests {
	// Closes the help page the scripts show on a window's first opening.
	static void CloseHelp () {
		GameObject help = Game.Find("HelpWindow");
		for (int i = 0; help != null && i < help.transform.childCount; i++) {
			Transform page = help.transform.GetChild(i);
			if (page.gameObject.activeInHierarchy && Game.Find("HelpWindow/" + page.name + "/closeButton") != null) {
				Game.Tap("HelpWindow/" + page.name + "/closeButton");
			}
		}
	}

	// Dismisses the help page and the server alert the scripts show over a new window.
	static void Settle () {
		for (int i = 0; i < 3; i++) {
			Game.Wait(1f);
			if (Game.Find("AlertItemWindow") != null) {
				Game.Tap("AlertItemWindow/leftButton");
			}
			CloseHelp();
		}
	}

	// Renames the child of parent that shows the label (children copied from one prefab are alike by name) and taps it.
	static void TapLabel (string parent, string label) {
		Transform t = Game.Find(parent).transform;
		for (int i = 0; i < t.childCount; i++) {
			TextMesh text = t.GetChild(i).GetComponentInChildren<TextMesh>();
			if (text != null && text.text == label) {
				t.GetChild(i).name = label;
			}
		}
		Game.Tap(parent + "/" + label);
		Settle();
	}

	static bool Shows (string text) {
		return Game.Screen().Contains(text);
	}

	[Fact]
	public void DispatchFromGalaxyAndFollowFlights () {
		Game.Boot("JcFleet");
		Settle();
		Game.Tap("GameWindow/galaxyButton");
		Settle();
		Game.Tap("GalaxyWindow/labelPrefab(Clone)");
		Settle();
		// The system's planets, NPC bases first; the first panel's attack button aims the dispatch at the pirates.
		Game.Tap("GalaxyPlanetWindow/planetPrefab(Clone)/attackButton");
		Settle();
		Game.Type("FleetWindow/dispatchView/prefab(Clone)/dispatchAmountInput", "3");
		Game.Tap("FleetWindow/dispatchView/dispatchButton");
		Settle();
		Assert.True(Game.ServerSaw("cmd=dispatch planetId=planet-jcfleet ships={\"ships\":[{\"type\":\"Corvette\",\"amount\":3}]} targetId=planet-pirates-1"));
		Assert.True(Shows("Your attack fleet\n"), Game.Screen());
		Assert.True(Shows("Arrival in 9:5"));
		Assert.True(Shows("Attack from: zara"));
		Assert.True(Shows("Active Fleets: 1/5"));
	}

	[Fact]
	public void GalaxyPicksPlanetsAndSavesLoadsMap () {
		Game.Boot("JcGalaxy");
		Settle();
		Game.Tap("GameWindow/galaxyButton");
		Settle();
		Assert.True(Game.ServerSaw("cmd=galaxy x=500 y=500"));
		Assert.True(Shows("X:501 Y:499"), Game.Screen());
		Game.Tap("GalaxyWindow/labelPrefab(Clone)");
		Settle();
		Assert.Contains("== GalaxyPlanetWindow\nX:500\nY:500\npirates\njcgalaxy\n", Game.Screen());

		Game.Tap("GameWindow/profileButton");
		Settle();
		TapLabel("GameWindow/menu/topLeftContainer", "Options");
		Assert.False(Game.Find("ProfileWindow/optionsView/loadMapButton").activeSelf);
		Game.Tap("ProfileWindow/optionsView/saveMapButton");
		Game.Tap("AlertWindow/yesButton");
		Settle();
		Assert.True(Game.ServerSaw("cmd=galaxy.save data= planetId=planet-jcgalaxy"));
		Game.Tap("ProfileWindow/optionsView/loadMapButton");
		Assert.True(Shows("that you saved on " + DateTime.Now.ToString("yyyy-MM-dd") + "?"), Game.Screen());
		Game.Tap("AlertWindow/yesButton");
		Settle();
		Assert.True(Game.ServerSaw("cmd=galaxy.load"));
	}

	[Fact]
	public void ScanIncomingFleet () {
		Game.Boot("JcScan");
		Settle();
		Game.Tap("GameWindow/fleetsButton");
		Settle();
		TapLabel("GameWindow/menu/topLeftContainer", "Active");
		Assert.True(Shows("Attack from: zara"), Game.Screen());
		Game.Tap("FleetWindow/flightView/item(Clone)/scanButton");
		Settle();
		Assert.Contains("== ScanWindow\n100\n50%\n", Game.Screen());
		Game.Tap("ScanWindow/costView/scanButton");
		Settle();
		Assert.True(Game.ServerSaw("cmd=scan.fleet planetId=planet-jcscan targetId=fleet-zara-1"));
		Assert.True(Shows("Fighter: <color=\"#ff8000\">30</color>\nBomber: <color=\"#ff8000\">6</color>"), Game.Screen());
	}

	[Fact]
	public void ReadAndReplayBattleReport () {
		Game.Boot("JcBattle");
		Settle();
		Game.Tap("GameWindow/mailButton");
		Settle();
		Game.Tap("MailWindow/mailboxView/item(Clone)/reportButton");
		Settle();
		Assert.True(Shows("Battle VS pirates"), Game.Screen());
		Game.Tap("ViewBattleReportWindow/viewBattleOptionButton");
		Settle();
		Assert.NotNull(Game.Find("BattleWindow"));
		// One exchange every 5 seconds, each told in a caption line.
		Assert.True(EngineHost.RunUntil(() => Shows("Your 10 Fighters"), 10f), Game.Screen());
		Assert.True(EngineHost.RunUntil(() => Shows("pirates's 5 Fighters"), 10f), Game.Screen());
		// After the last exchange and the result, the replay hands back to the report.
		Assert.True(EngineHost.RunUntil(() => Game.Find("ViewBattleReportWindow") != null, 60f), Game.Screen());
		Settle();
		Assert.True(Shows("Fighter: 8\nKilled: 8"), Game.Screen());
	}
}

using System;
using System.Text;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PlanetTests {
	readonly ITestOutputHelper output;

	public PlanetTests (ITestOutputHelper output) {
		this.output = output;
	}

	static void Dump (StringBuilder b, Transform t, string indent, int depth) {
		b.Append(indent).Append(t.name).Append(t.gameObject.activeSelf ? "" : " (off)").Append('\n');
		if (depth == 0) return;
		for (int i = 0; i < t.childCount; i++) Dump(b, t.GetChild(i), indent + "  ", depth - 1);
	}
	string Tree (string path, int depth = 3) { StringBuilder b = new StringBuilder(); Dump(b, Game.Find(path).transform, "", depth); return b.ToString(); }

	static void CloseHelp () {
		GameObject help = Game.Find("HelpWindow");
		if (help == null) return;
		for (int i = 0; i < help.transform.childCount; i++) {
			Transform close = help.transform.GetChild(i).FindChild("closeButton");
			if (close != null) { Game.Tap("HelpWindow/" + help.transform.GetChild(i).name + "/closeButton"); return; }
		}
	}

	static void Boot (string commander) {
		Game.Boot(commander);
		CloseHelp();
		if (Game.Find("AlertItemWindow") != null) Game.Tap("AlertItemWindow/leftButton");
	}

	[Fact]
	public void Explore4 () {
		Boot("Vega4");
		Game.Tap("PlanetWindow/TitaniumMine");
		CloseHelp();
		output.WriteLine(Game.Screen());
		Game.Tap("BuildingInfoWindow/buildingView/upgradeButton");
		Game.Wait(2);
		CloseHelp();
		output.WriteLine(Game.Screen());
		output.WriteLine(Tree("BuildingInfoWindow", 4));
		Game.Tap("BuildingInfoWindow/busyView/BuildingBusyView(Clone)/speedButton");
		Game.Wait(2);
		CloseHelp();
		output.WriteLine(Game.Screen());
		Game.Tap("GameWindow/closeButton");
		Game.Tap("PlanetWindow/SensorArray");
		CloseHelp();
		Game.Tap("BuildingInfoWindow/buildingView/requirementsButton");
		CloseHelp();
		output.WriteLine(Game.Screen());
		output.WriteLine(string.Join("\n", Game.serverLog));
	}

	[Fact]
	public void Explore5 () {
		Boot("Vega5");
		Game.Tap("ResearchWindow/researchView/prefab(Clone)/selectButton");
		Game.Wait(2);
		CloseHelp();
		output.WriteLine(Game.Screen());
		output.WriteLine(Tree("ResearchWindow/busyView", 4));
		Game.Tap("ResearchWindow/busyView/BuildingBusyView(Clone)/speedButton");
		Game.Wait(2);
		CloseHelp();
		output.WriteLine(Game.Screen());
		output.WriteLine(string.Join("\n", Game.serverLog));
		Game.Tap("GameWindow/researchButton");
		CloseHelp();
		output.WriteLine(Game.Screen());
		output.WriteLine(Tree("ResearchWindow", 4));
	}

	[Fact]
	public void Explore6 () {
		Boot("Vega6");
		Game.Tap("GameWindow/fleetsButton");
		CloseHelp();
		output.WriteLine(Game.Screen());
		output.WriteLine(Tree("FleetWindow", 4));
	}
}

using System;
using System.Text;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class FleetTests {
	readonly ITestOutputHelper output;

	public FleetTests (ITestOutputHelper output) {
		this.output = output;
	}

	static void Dump (StringBuilder b, Transform t, string indent, int depth) {
		b.Append(indent).Append(t.name).Append(t.gameObject.activeSelf ? "" : " (off)").Append('\n');
		if (depth == 0) return;
		for (int i = 0; i < t.childCount; i++) Dump(b, t.GetChild(i), indent + "  ", depth - 1);
	}

	void Show (string root, int depth = 3) {
		output.WriteLine("######## " + root);
		output.WriteLine(Game.Screen());
		StringBuilder b = new StringBuilder();
		if (Game.Find(root) != null) Dump(b, Game.Find(root).transform, "", depth);
		output.WriteLine(b.ToString());
	}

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
		Game.Wait(1f);
		if (Game.Find("AlertItemWindow") != null) {
			Game.Tap("AlertItemWindow/leftButton");
		}
		CloseHelp();
	}

	[Fact]
	public void Explore () {
		Game.Boot("Orion");
		Settle();
		Game.Tap("GameWindow/galaxyButton");
		Settle();
		Show("GalaxyWindow");
		output.WriteLine(string.Join("\n", Game.serverLog));
	}
}

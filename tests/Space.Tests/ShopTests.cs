using System.Text;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ShopTests {
	readonly ITestOutputHelper output;
	public ShopTests (ITestOutputHelper output) { this.output = output; }

	static void Dump (StringBuilder b, Transform t, string indent, int depth) {
		b.Append(indent).Append(t.name).Append(t.gameObject.activeSelf ? "" : " (off)").Append('\n');
		if (depth == 0) return;
		for (int i = 0; i < t.childCount; i++) Dump(b, t.GetChild(i), indent + "  ", depth - 1);
	}

	void Show (string root) {
		output.WriteLine("######## " + root);
		output.WriteLine(Game.Screen());
		StringBuilder b = new StringBuilder();
		if (Game.Find(root) != null) Dump(b, Game.Find(root).transform, "", 3);
		output.WriteLine(b.ToString());
	}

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

	[Fact]
	public void Explore () {
		Game.Boot("Vega");
		output.WriteLine(Game.Screen());
		CloseHelp();
		output.WriteLine(Game.Screen());
		Game.Tap("GameWindow/shopButton");
		output.WriteLine(Game.Screen());
		Game.Wait(2f);
		Show("ShopWindow");
		CloseHelp();
		Show("ShopWindow");
		foreach (string l in Game.serverLog) output.WriteLine(l);
	}
}

using System.Text;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class InfoTests {
	readonly ITestOutputHelper output;
	public InfoTests (ITestOutputHelper output) { this.output = output; }

	static void Dump (StringBuilder b, Transform t, string indent, int depth) {
		b.Append(indent).Append(t.name).Append(t.gameObject.activeSelf ? "" : " (off)").Append('\n');
		if (depth == 0) return;
		for (int i = 0; i < t.childCount; i++) Dump(b, t.GetChild(i), indent + "  ", depth - 1);
	}
	void Show (string root, int depth = 3) {
		StringBuilder b = new StringBuilder();
		if (Game.Find(root) != null) Dump(b, Game.Find(root).transform, "", depth);
		output.WriteLine(b.ToString());
	}

	[Fact]
	public void Explore () {
		Game.Boot("Lyra");
		Game.Tap("HelpWindow/PlanetWindowHelp(Clone)/closeButton");
		Game.Tap("AlertItemWindow/leftButton");
		Game.Tap("GameWindow/leaderboardButton");
		Game.Wait(2f);
		Game.Tap("HelpWindow/LeagueIntroViewHelp(Clone)/closeButton");
		output.WriteLine(Game.Screen());
		Game.Tap("LeaderboardWindow/leagueIntroView/yourLeagueButton");
		output.WriteLine(Game.Screen());
		Show("LeaderboardWindow");
		Show("HelpWindow");
		Show("GameWindow", 4);
		foreach (string l in Game.serverLog) output.WriteLine(l);
	}
}

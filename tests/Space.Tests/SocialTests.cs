using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class SocialTests {
	readonly ITestOutputHelper output;

	public SocialTests (ITestOutputHelper output) {
		this.output = output;
	}

	static void Dump (StringBuilder b, Transform t, string indent, int depth) {
		b.Append(indent).Append(t.gameObject.activeSelf ? "" : "(off) ").Append(t.gameObject.name);
		TextMesh m = t.GetComponentsInChildren<TextMesh>(true).FirstOrDefault(x => x.gameObject == t.gameObject);
		if (m != null) b.Append(" '").Append(m.text).Append("'");
		b.Append('\n');
		if (depth > 3) return;
		for (int i = 0; i < t.childCount; i++) Dump(b, t.GetChild(i), indent + "  ", depth + 1);
	}

	string Tree () {
		StringBuilder b = new StringBuilder();
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Transform))) {
			Transform t = (Transform)o;
			if (t.parent == null) Dump(b, t, "", 0);
		}
		return b.ToString();
	}

	// Dismisses the help panels and alert popups the game opens over the windows, until none comes for two seconds.
	static void Settle () {
		for (int quiet = 0; quiet < 2; ) {
			GameObject help = Game.Find("HelpWindow");
			if (help != null && help.transform.childCount > 1) {
				Game.Tap("HelpWindow/" + help.transform.GetChild(help.transform.childCount - 1).name + "/closeButton");
			} else if (Game.Find("AlertItemWindow") != null) {
				Game.Tap("AlertItemWindow/leftButton");
			} else {
				Game.Wait(1f);
				quiet++;
			}
		}
	}

	// Taps a button of the list row (a child of listPath) that shows the text; rows are copies of one
	// template and share its name, so the row is named after the text first.
	static void TapRow (string listPath, string text, string button) {
		Transform list = Game.Find(listPath).transform;
		for (int i = 0; i < list.childCount; i++) {
			Transform row = list.GetChild(i);
			if (row.gameObject.activeSelf && row.GetComponentsInChildren<TextMesh>().Any(m => m.text == text)) {
				row.gameObject.name = text;
				Game.Tap(listPath + "/" + text + "/" + button);
				return;
			}
		}
		Assert.Fail("no row shows " + text);
	}

	void Show (string root) {
		output.WriteLine("######## " + root);
		output.WriteLine(Game.Screen());
		StringBuilder b = new StringBuilder();
		if (Game.Find(root) != null) Dump(b, Game.Find(root).transform, "", -1);
		output.WriteLine(b.ToString());
	}

	[Fact]
	public void Explore () {
		Game.Boot("Lyra");
		Console.WriteLine("---TAP");
		output.WriteLine(Game.Screen());
		Settle();
		Game.Tap("GameWindow/mailButton");
		Game.Wait(2);
		Settle();
		Show("MailWindow");
		TapRow("MailWindow/mailboxView", "Hello neighbour", "viewButton");
		Settle();
		Show("ViewMailWindow");
		Game.Tap("ViewMailWindow/reportButton");
		Show("AlertWindow");
		Game.Tap("AlertWindow/yesButton");
		Game.Wait(2);
		Show("LoadingWindow");
		Game.Tap("ViewMailWindow/replyButton");
		Settle();
		Show("MailWindow");
		Game.Type("MailWindow/composeView/message", "Thanks, see you out there.");
		Game.Tap("MailWindow/composeView/sendButton");
		Game.Wait(2);
		Show("LoadingWindow");
		Show("MailWindow");
		foreach (string l in Game.serverLog) output.WriteLine(l);
	}
}

using UnityEngine;
using Xunit;

/// <summary>Leaderboards and leagues, events, alerts and announcements, help pages.</summary>
public class InfoTests {
	// The path of the help panel on show, or null.
	static string HelpPanel () {
		GameObject help = Game.Find("HelpWindow");
		for (int i = 0; help != null && i < help.transform.childCount; i++) {
			if (help.transform.GetChild(i).name.EndsWith("Help(Clone)")) return "HelpWindow/" + help.transform.GetChild(i).name;
		}
		return null;
	}

	[Fact]
	public void LeaderboardShowsOwnLeagueDivisionAndEachRanking () {
		Game.Boot("Lyra");
		Game.Settle();
		Game.Open("leaderboardButton", "LeaderboardWindow");
		Assert.True(Game.ServerSaw("cmd=leaderboard.planetLeagueStats"));
		Assert.Contains("You are in the Warlord league.", Game.Screen());

		Game.Tap("LeaderboardWindow/leagueIntroView/yourLeagueButton");
		Game.Settle();
		Assert.True(Game.ServerSaw("cmd=leaderboard.planetLeague page=0"));
		string screen = Game.Screen();
		Assert.Contains("Division 1", screen);
		Assert.Contains("zara\n600", screen);
		// Each league's button shows that league's first division.
		Game.TapTab("Leagues");
		Game.Tap("LeaderboardWindow/leagueIntroView/leagueButtons/1");
		Assert.True(Game.ServerSaw("cmd=leaderboard.planetLeague page=3"));
		// The pager counts the codex's 193 divisions, the last one's index being 192.
		Assert.Contains("4/193", Game.Screen());

		Game.TapTab("Alliances");
		Assert.Contains("Outer Rim", Game.Screen());
		Game.TapTab("PvP");
		Assert.Contains("Zara\n1,200", Game.Screen());
		Game.TapTab("Medals");
		Assert.Contains("kato\n70", Game.Screen());
		Assert.True(Game.ServerSaw("cmd=leaderboard.commanders page=0"));
		// The alliance board's two alliances make one page, its last page index 0.
		Game.TapTab("Alliances");
		Assert.Contains("1/1", Game.Screen());
		Assert.False(Game.ServerSaw("page=-1"));
	}

	[Fact]
	public void PvPBoardPagesToItsLastEntriesAndCountsDownPastTheEnd () {
		AccountTests.Serve();
		Game.Boot("Lacerta");
		Game.Open("leaderboardButton", "LeaderboardWindow");
		try {
			// 120 entries at 50 a page; the event ended a minute ago, so the results come in four.
			AccountTests.Serve("leaderboard.pvp", "{\"leaderboardMax\": 120, \"leaderboard\": [], \"event\": {\"startTime\": {\"in\": -86400}, \"endTime\": {\"in\": -60}}}");
			Game.TapTab("PvP");
			Game.Tap("LeaderboardWindow/pvpLeaderboardView/nextButton");
			Game.Tap("LeaderboardWindow/pvpLeaderboardView/nextButton");
			Assert.True(Game.ServerSaw("cmd=leaderboard.pvp page=2"));
			string screen = Game.Screen();
			Assert.Contains("3/3", screen);
			Assert.Matches("\n00:0[34]:[0-5][0-9]\n", screen);
			Assert.DoesNotContain("00:01:", screen);
		} finally {
			AccountTests.Serve();
		}
	}

	[Fact]
	public void EventWindowShowsCurrentEventsAndTheirLeaders () {
		// A server whose commanders outlive its restart below.
		AccountTests.Serve();
		Game.Boot("Auriga");
		Game.Settle();
		Game.Open("eventButton", "EventWindow");
		string screen = Game.Screen();
		Assert.Contains("Pirates raid the galaxy", screen);
		Assert.Contains("supernova", screen);

		Game.TapTab("Leaders");
		Assert.True(Game.ServerSaw("cmd=events.current page=0"));
		Assert.Contains("zara\n340", Game.Screen());

		// With no event on, the countdown is to the next one to start, not to a past one listed first.
		try {
			AccountTests.Serve("events.list", "{\"events\": [{\"_id\": \"past\", \"type\": \"pirates\", \"startDate\": {\"in\": -72000}, \"endDate\": {\"in\": -3600}},"
				+ " {\"_id\": \"next\", \"type\": \"pirates\", \"startDate\": {\"in\": 36000}, \"endDate\": {\"in\": 72000}}]}");
			Game.Relaunch();
			EngineHost.LoadScene("InitWindow");
			Game.WaitFor("PlanetWindow");
			Game.Open("eventButton", "EventWindow");
			Assert.Contains("09:59:", Game.Screen());
		} finally {
			AccountTests.Serve();
		}
	}

	[Fact]
	public void ServerAlertShowsOnceThenEliteOfferAndAnnouncements () {
		// A server whose commanders outlive its restart below.
		AccountTests.Serve();
		Game.Boot("Carina");
		Game.Tap(HelpPanel() + "/closeButton");
		Game.WaitFor("AlertItemWindow");
		Assert.Contains("Welcome, commander", Game.Screen());
		// A finger that slides off the button before it lifts leaves the alert open.
		EngineHost.Tap("AlertItemWindow/leftButton", true);
		Assert.NotNull(Game.Find("AlertItemWindow"));
		Game.Tap("AlertItemWindow/leftButton");
		Game.Wait(2f);
		Assert.Null(Game.Find("AlertItemWindow"));
		Assert.Contains("welcome-1", PlayerPrefs.GetString("AlertItemsOpened", ""));

		// The shop's alert group offers elite to a planet without it, once no help panel is up.
		for (int i = 0; i < 3 && Game.Find("AlertEliteWindow") == null; i++) {
			Game.Tap("GameWindow/closeButton");
			Game.Tap("GameWindow/shopButton");
			Game.Wait(1f);
			if (Game.Find("AlertEliteWindow") == null) Game.Settle();
		}
		Assert.Contains("1.5x", Game.Screen());
		Game.Tap("AlertEliteWindow/noButton");
		Assert.Null(Game.Find("AlertEliteWindow"));

		Game.Open("annoucementsButton", "AnnouncementsWindow");
		Assert.Contains("Welcome to the server stand-in, commander.", Game.Screen());

		// On the next start a new alert listed after the one seen opens.
		try {
			AccountTests.Serve("alerts", "{\"alerts\": [{\"_id\": \"welcome-1\", \"start\": {\"in\": -60}, \"end\": {\"in\": 600}},"
				+ " {\"_id\": \"fleet-5\", \"title\": \"Fleet week\", \"start\": {\"in\": -60}, \"end\": {\"in\": 600}}]}");
			Game.Relaunch();
			EngineHost.LoadScene("InitWindow");
			Game.WaitFor("AlertItemWindow");
			Assert.Contains("Fleet week", Game.Screen());
		} finally {
			AccountTests.Serve();
		}
	}

	[Fact]
	public void HelpShowsOncePerPanelAndAgainOnTheHelpButton () {
		Game.Boot("Pyxis");
		Assert.Equal("HelpWindow/PlanetWindowHelp(Clone)", HelpPanel());
		Assert.False(GlobalCameraInputHandler.isEnabled());
		Game.Tap(HelpPanel() + "/closeButton");
		Game.Settle();
		Game.Wait(1f);
		Assert.Null(Game.Find("HelpWindow"));
		Assert.True(GlobalCameraInputHandler.isEnabled());

		Game.Tap("GameWindow/leaderboardButton");
		Game.WaitFor("HelpWindow");
		Assert.Equal("HelpWindow/LeagueIntroViewHelp(Clone)", HelpPanel());
		Game.Settle();
		Game.Tap("GameWindow/helpButton");
		Game.WaitFor("HelpWindow");
		Assert.Equal("HelpWindow/LeagueIntroViewHelp(Clone)", HelpPanel());
		// A help asked for while one is open shows its panel too: the tutorial's captain at stage 5.
		SpaceClient.user.mailBox.totalMail = 0;
		SpaceClient.user.tutorialCompleted = false;
		SpaceClient.user.tutorialStage = 5;
		Game.Wait(1f);
		Assert.NotNull(Game.Find("HelpWindow/Mission5CaptainHelp(Clone)"));
	}
}

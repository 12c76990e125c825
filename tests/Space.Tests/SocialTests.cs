/*
 * Checks the social windows: mail, chat, alliances, profiles and player search. Requests are
 * checked in the server log and results in the screen text. TapRow addresses a list row by the
 * text it shows, and Confirm answers the yes/no alert that report, block, kick and leave actions
 * raise. News builds canned feed replies that tests install with AccountTests.Serve so they can
 * control the chat's contents and order, then reset the server in a finally block.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class SocialTests {
	// Taps a button of the list row (a child of listPath) that shows the text, or the row itself.
	static void TapRow (string listPath, string text, string button = "") {
		Game.Tap(listPath + "/@" + text + (button == "" ? "" : "/" + button));
	}

	static void Confirm (string question) {
		// The question must match before yes is tapped, and the one-second wait gives the
		// confirmed request time to go out.
		Assert.Contains(question, Game.Text("AlertWindow/messageText"));
		Game.Tap("AlertWindow/yesButton");
		Game.Wait(1f);
	}

	[Fact]
	public void MailboxReadReportAndReplyToSender () {
		Game.Boot("JdMail");
		Game.Settle();
		Game.Tap("GameWindow/mailButton");
		Game.Settle();
		// Opening the mailbox asks for page 0 with a count of 4.
		Assert.True(Game.ServerSaw("cmd=mail count=4 page=0"));
		string inbox = Game.Screen();
		Assert.Contains("Battle report", inbox);
		Assert.Contains("Hello neighbour", inbox);
		// The empty compose placeholder must not show up among the inbox rows.
		Assert.DoesNotContain("Subject..", inbox);

		TapRow("MailWindow/mailboxView", "Hello neighbour", "viewButton");
		Game.Settle();
		Assert.Equal("Welcome to the sector, commander.", Game.Text("ViewMailWindow/bodyText"));
		Game.Tap("ViewMailWindow/reportButton");
		Confirm("Report as offensive.");
		// The report carries both the sender's id and the viewed message's id.
		Assert.True(Game.ServerSaw("cmd=reportUser userId=zara messageId=64b000000000000000000001"));

		Game.Tap("ViewMailWindow/replyButton");
		Game.Settle();
		// Reply fills the recipient with the sender.
		Assert.Equal("zara", Game.Text("MailWindow/composeView/to"));
		Game.Type("MailWindow/composeView/message", "Thanks, see you out there.");
		Game.Tap("MailWindow/composeView/sendButton");
		Game.Wait(1f);
		// It also prefixes the subject with "RE: ".
		Assert.True(Game.ServerSaw("cmd=mail.send userId=zara message=Thanks, see you out there. subject=RE: Hello neighbour"));
		Assert.Equal("Message sent!", Game.Text("LoadingWindow/messageText"));
	}

	[Fact]
	public void MailOfLongLinesScrollsToItsEnd () {
		AccountTests.Serve();
		Game.Boot("JdLongMail");
		Game.Settle();
		try {
			// A single mail whose long body must wrap in the view window.
			AccountTests.Serve("mail", "{\"mail\": [{\"_id\": {\"$id\": \"64b000000000000000000003\"}, \"f\": \"zara\", \"st\": \"Trade offer\", \"dd\": {\"in\": -60}, \"sequence\": 2,"
				+ " \"m\": \"I have titanium to spare and need gas for my shipyard, so send your freighters over and we both win.\"}]}");
			Game.Tap("GameWindow/mailButton");
			Game.Settle();
			TapRow("MailWindow/mailboxView", "Trade offer", "viewButton");
			Game.Settle();
			// The body is expected to wrap into exactly three lines.
			Assert.Equal(3, Game.Text("ViewMailWindow/bodyText").Split('\n').Length);
			ScrollArea scroll = Game.Find("ViewMailWindow/scrollArea").GetComponent<ScrollArea>();
			// Content taller than the visible bounds is what lets the area scroll to the end of
			// the mail.
			Assert.True(scroll.contentExtents.height > scroll.boundExtents.height);
		} finally {
			AccountTests.Serve();
		}
	}

	[Fact]
	public void ChatShowsFeedSendsAndBlocksOrReportsPlayer () {
		Game.Boot("JdChat");
		Game.Settle();
		Game.Tap("GameWindow/chatButton");
		Game.Settle();
		string chat = Game.Screen();
		Assert.Contains("Anyone up for a pirate hunt?", chat);
		Assert.Contains("Zara destroyed a pirate base.", chat);
		// The chat polls every six seconds; a reply must not set off the next fetch at once.
		Assert.InRange(Game.serverLog.Count(line => line.Contains("cmd=feed")), 1, 3);

		Game.Type("ChatWindow/textInputButton", "Hello all");
		Game.Tap("ChatWindow/sendButton");
		Assert.True(Game.ServerSaw("cmd=feed type=global target=all msg=Hello all"));

		// Opening a player's profile from a chat row fetches that player's planet.
		TapRow("ChatWindow/container/target", "zara", "profileButton");
		Game.Settle();
		Assert.True(Game.ServerSaw("cmd=user.planet userId=zara"));
		Game.Tap("UserProfileWindow/blockButton");
		Confirm("Block zara?");
		Assert.True(Game.ServerSaw("cmd=blockUser userId=zara"));
		Game.Tap("UserProfileWindow/reportButton");
		Confirm("Are you sure?");
		Assert.True(Game.ServerSaw("cmd=reportUser userId=zara username="));
	}

	/// <summary>
	/// Counts up across every News call so each item gets its own _id suffix, two digits padded
	/// with zeros.
	/// </summary>
	static int newsId;

	// A feed reply of news items, each a text and its date in seconds from now.
	static string News (params string[] items) {
		string feed = "";
		for (int i = 0; i < items.Length; i += 2) {
			feed += (i > 0 ? ", " : "") + "{\"t\": \"GenericFeedItem\", \"_id\": {\"$id\": \"64c0000000000000000000" + (++newsId).ToString("D2") + "\"}, \"d\": {\"in\": " + items[i + 1] + "}, \"m\": \"" + items[i] + "\"}";
		}
		return "{\"feed\": [" + feed + "]}";
	}

	[Fact]
	public void ChatKeepsEachChannelsLogInOrder () {
		AccountTests.Serve();
		Game.Boot("JdChatLog");
		Game.Settle();
		try {
			// Both attack items share -60, so only the server's order can tell them apart.
			AccountTests.Serve("feed", News("Zara attacked.", "-60", "Kato attacked.", "-60", "Nova built a shipyard.", "-120", "Zara destroyed a pirate base.", "-300"));
			Game.Tap("GameWindow/chatButton");
			Game.Settle();
			// News of one second keep the server's order, newest first.
			Assert.Matches("(?s)Zara attacked.*Kato attacked.*Nova built", Game.Screen());

			// A poll that brings nothing new keeps the log on show.
			AccountTests.Serve("feed", News());
			// The engine is run for up to 600 s of its time, and each check also sleeps 5 ms of
			// real time, until a new feed request arrives.
			int feeds = AccountTests.Requests("cmd=feed");
			Assert.True(EngineHost.RunUntil(() => { Thread.Sleep(5); return AccountTests.Requests("cmd=feed") > feeds; }, 600f), "no poll");
			// After the empty reply, the earlier log is expected to stay on screen.
			Game.Wait(1f);
			Assert.Contains("Kato attacked.", Game.Screen());

			// The reply to a message sent just before a tab change joins the log of the channel it was sent on.
			AccountTests.Serve("feed", News("Hello all", "0"));
			Game.Type("ChatWindow/textInputButton", "Hello all");
			EngineHost.Tap("ChatWindow/sendButton");
			EngineHost.Tap("GameWindow/menu/topLeftContainer/@Alliance");
			Game.Wait(1f);
			Assert.True(Game.ServerSaw("msg=Hello all"));
			// The reply must not appear in the Alliance channel that was open when it arrived.
			Assert.DoesNotContain("Hello all", Game.Screen());
			Game.TapTab("Global");
			// On Global it appears above the older news.
			Assert.Matches("(?s)Hello all.*Kato attacked", Game.Screen());
		} finally {
			AccountTests.Serve();
		}
	}

	[Fact]
	public void AllianceCreateEditManageMembersAndLeave () {
		Game.Boot("JdAlly");
		Game.Settle();
		Game.Tap("GameWindow/alllianceButton");
		Game.Settle();
		Game.Type("AllianceWindow/createView/to", "Star Guard");
		Game.Tap("AllianceWindow/createView/sendButton");
		// The created alliance's detail is then fetched by name, and the player is shown as its
		// owner.
		Assert.Equal("Alliance created!", Game.Text("LoadingWindow/messageText"));
		Game.Tap("LoadingWindow/closeButton");
		Game.Settle();
		Assert.True(Game.ServerSaw("cmd=alliance.detail name=Star Guard"));
		Assert.Equal("Star Guard", Game.Text("AllianceWindow/detailView/allianceNameText"));
		Assert.Equal("jdally", Game.Text("AllianceWindow/detailView/allianceOwnerText"));

		Game.Type("AllianceWindow/detailView/descriptionInputText", "We guard the stars.");
		Game.Tap("AllianceWindow/detailView/saveDescriptionButton");
		Assert.True(Game.ServerSaw("cmd=alliance.description desc=We guard the stars."));

		Game.TapTab("Members");
		// In the members list, rightButton approves a pending member and leftButton kicks one. The
		// tab is tapped again after each confirm.
		TapRow("AllianceWindow/membersView", "nova", "rightButton");
		Confirm("Approve nova");
		Game.TapTab("Members");
		TapRow("AllianceWindow/membersView", "kato", "leftButton");
		Confirm("Kick kato");
		Assert.True(Game.ServerSaw("cmd=alliance.member name=nova"));
		Assert.True(Game.ServerSaw("cmd=alliance.kick name=kato"));

		Game.TapTab("Options");
		Game.Tap("AllianceWindow/optionsView/toggleHideRookieButton");
		Assert.True(Game.ServerSaw("cmd=alliance.hideRookie hideFromRookie=true"));

		Game.TapTab("Info");
		Game.Tap("AllianceWindow/detailView/leaveButton");
		Confirm("Are you sure?");
		Assert.True(Game.ServerSaw("cmd=alliance.leave"));
		// Leaving clears the planet's alliance and brings back the create view.
		Assert.Null(SpaceClient.planet.alliance);
		Assert.True(Game.Find("AllianceWindow/createView").activeSelf);

		// The rookie alliances to join are asked for once while their list shows.
		Game.Open("feedbackButton", "FeedbackWindow");
		Game.TapTab("Alliances");
		// Three seconds give repeat polling time to show up, and the count below expects one
		// rookie-alliance request.
		Game.Wait(3f);
		Assert.Contains("Outer Rim\n250", Game.Screen());
		Assert.Equal(1, Game.serverLog.Count(line => line.Contains("cmd=leaderboard.rookieAllaince")));
	}

	[Fact]
	public void NameWithoutIdOpensTheProfileItShows () {
		Game.Boot("JdName");
		Game.Settle();
		// The name object has no id, only a TextMesh and a ProfileButton, so the shown text "zara"
		// is what the request carries.
		GameObject name = new GameObject("name");
		name.transform.parent = Game.Find("GameWindow").transform;
		name.AddComponent<TextMesh>().text = "zara";
		name.AddComponent<ProfileButton>();
		Game.Tap("GameWindow/name");
		Game.Settle();
		Assert.True(Game.ServerSaw("cmd=user.planet userId=zara"));
	}

	[Fact]
	public void AllianceThatFailsToLoadShowsTheError () {
		AccountTests.Serve();
		Game.Boot("JdAllyFail");
		Game.Open("leaderboardButton", "LeaderboardWindow");
		Game.TapTab("Alliances");
		try {
			// The alliance detail request is answered with an error.
			AccountTests.Serve("alliance.detail", "{\"error\": {\"code\": 5, \"desc\": \"No such alliance.\"}}");
			TapRow("LeaderboardWindow/allianceLeaderboardView", "Iron Fleet", "profile");
			Game.Settle();
			Assert.True(Game.ServerSaw("cmd=alliance.detail name=Iron Fleet"));
			Assert.Contains("No such alliance.", Game.Screen());
			// The error text is shown and the loader is hidden rather than left spinning.
			Assert.False(Game.Find("AllianceWindow/detailView/smallLoader").activeSelf);
		} finally {
			AccountTests.Serve();
		}
	}

	[Fact]
	public void ProfileFindPlayerAndViewTheirProfileAndPlanet () {
		Game.Boot("JdFind");
		Game.Settle();
		Game.Tap("GameWindow/profileButton");
		Game.Settle();
		Assert.Equal("JdFind", Game.Text("ProfileWindow/profileView/usernameText"));

		Game.TapTab("Find");
		// A two-letter partial name is sent as the search and is expected to find zara.
		Game.Type("ProfileWindow/findView/usernameInput", "za");
		Game.Tap("ProfileWindow/findView/findUserButton");
		Assert.True(Game.ServerSaw("cmd=user.search search=za"));
		Game.Settle();
		TapRow("ProfileWindow/findResultsView", "zara", "profile");
		Game.Settle();
		Assert.True(Game.ServerSaw("cmd=user.planet userId=zara"));
		Assert.Equal("CA Medal x2", Game.Text("UserProfileWindow/honourText"));
		Assert.Equal("Outer Rim", Game.Text("UserProfileWindow/allianceText"));
		Assert.Equal("600", Game.Text("UserProfileWindow/ratingText"));

		Game.Tap("UserProfileWindow/viewPlanetButton");
		Game.Settle();
		// Viewing the planet opens the fleet window.
		Assert.True(Game.Find("FleetWindow").activeInHierarchy);

		// The own medals: each one's count and XP.
		Game.Open("flagShipButton", "FlagShipWindow");
		Game.TapTab("Medals");
		Assert.Contains("1\n0\n0\nXP: 3\nXP: 5\nXP: 10", Game.Screen());
	}
}

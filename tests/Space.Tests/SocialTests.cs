using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests {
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

	// Taps a button of the list row (a child of listPath) that shows the text, or the row itself; rows
	// are copies of one template and share its name, so the row is named after the text first.
	static void TapRow (string listPath, string text, string button = "") {
		Transform list = Game.Find(listPath).transform;
		for (int i = 0; i < list.childCount; i++) {
			Transform row = list.GetChild(i);
			if (row.gameObject.activeSelf && row.GetComponentsInChildren<TextMesh>().Any(m => m.text != null && m.text.Contains(text))) {
				row.gameObject.name = text;
				Game.Tap(listPath + "/" + text + (button == "" ? "" : "/" + button));
				return;
			}
		}
		Assert.Fail("no row shows " + text);
	}

	// A tab of the menu bar the open window added.
	static void TapTab (string text) {
		TapRow("GameWindow/menu/topLeftContainer", text);
		Settle();
	}

	static string Text (string path) {
		return Game.Find(path).GetComponent<TextMesh>().text;
	}

	static void Confirm (string question) {
		Assert.Contains(question, Text("AlertWindow/messageText"));
		Game.Tap("AlertWindow/yesButton");
		Game.Wait(1f);
	}

	[Fact]
	public void MailboxReadReportAndReplyToSender () {
		Game.Boot("JdMail");
		Settle();
		Game.Tap("GameWindow/mailButton");
		Settle();
		Assert.True(Game.ServerSaw("cmd=mail count=4 page=0"));
		string inbox = Game.Screen();
		Assert.Contains("Battle report", inbox);
		Assert.Contains("Hello neighbour", inbox);

		TapRow("MailWindow/mailboxView", "Hello neighbour", "viewButton");
		Settle();
		Assert.Equal("Welcome to the sector, commander.", Text("ViewMailWindow/bodyText"));
		Game.Tap("ViewMailWindow/reportButton");
		Confirm("Report as offensive.");
		Assert.True(Game.ServerSaw("cmd=reportUser userId=zara messageId=64b000000000000000000001"));

		Game.Tap("ViewMailWindow/replyButton");
		Settle();
		Assert.Equal("zara", Text("MailWindow/composeView/to"));
		Game.Type("MailWindow/composeView/message", "Thanks, see you out there.");
		Game.Tap("MailWindow/composeView/sendButton");
		Game.Wait(1f);
		Assert.True(Game.ServerSaw("cmd=mail.send userId=zara message=Thanks, see you out there. subject=RE: Hello neighbour"));
		Assert.Equal("Message sent!", Text("LoadingWindow/messageText"));
	}

	[Fact]
	public void ChatShowsFeedSendsAndBlocksOrReportsPlayer () {
		Game.Boot("JdChat");
		Settle();
		Game.Tap("GameWindow/chatButton");
		Settle();
		string chat = Game.Screen();
		Assert.Contains("Anyone up for a pirate hunt?", chat);
		Assert.Contains("Zara destroyed a pirate base.", chat);
		// The chat polls every six seconds; a reply must not set off the next fetch at once.
		Assert.InRange(Game.serverLog.Count(line => line.Contains("cmd=feed")), 1, 3);

		Game.Type("ChatWindow/textInputButton", "Hello all");
		Game.Tap("ChatWindow/sendButton");
		Assert.True(Game.ServerSaw("cmd=feed type=global target=all msg=Hello all"));

		TapRow("ChatWindow/container/target", "zara", "profileButton");
		Settle();
		Assert.True(Game.ServerSaw("cmd=user.planet userId=zara"));
		Game.Tap("UserProfileWindow/blockButton");
		Confirm("Block zara?");
		Assert.True(Game.ServerSaw("cmd=blockUser userId=zara"));
		Game.Tap("UserProfileWindow/reportButton");
		Confirm("Are you sure?");
		Assert.True(Game.ServerSaw("cmd=reportUser userId=zara username="));
	}

	[Fact]
	public void AllianceCreateEditManageMembersAndLeave () {
		Game.Boot("JdAlly");
		Settle();
		Game.Tap("GameWindow/alllianceButton");
		Settle();
		Game.Type("AllianceWindow/createView/to", "Star Guard");
		Game.Tap("AllianceWindow/createView/sendButton");
		Assert.Equal("Alliance created!", Text("LoadingWindow/messageText"));
		Game.Tap("LoadingWindow/closeButton");
		Settle();
		Assert.True(Game.ServerSaw("cmd=alliance.detail name=Star Guard"));
		Assert.Equal("Star Guard", Text("AllianceWindow/detailView/allianceNameText"));
		Assert.Equal("jdally", Text("AllianceWindow/detailView/allianceOwnerText"));

		Game.Type("AllianceWindow/detailView/descriptionInputText", "We guard the stars.");
		Game.Tap("AllianceWindow/detailView/saveDescriptionButton");
		Assert.True(Game.ServerSaw("cmd=alliance.description desc=We guard the stars."));

		TapTab("Members");
		TapRow("AllianceWindow/membersView", "nova", "rightButton");
		Confirm("Approve nova");
		TapTab("Members");
		TapRow("AllianceWindow/membersView", "kato", "leftButton");
		Confirm("Kick kato");
		Assert.True(Game.ServerSaw("cmd=alliance.member name=nova"));
		Assert.True(Game.ServerSaw("cmd=alliance.kick name=kato"));

		TapTab("Options");
		Game.Tap("AllianceWindow/optionsView/toggleHideRookieButton");
		Assert.True(Game.ServerSaw("cmd=alliance.hideRookie hideFromRookie=true"));

		TapTab("Info");
		Game.Tap("AllianceWindow/detailView/leaveButton");
		Confirm("Are you sure?");
		Assert.True(Game.ServerSaw("cmd=alliance.leave"));
		Assert.Null(SpaceClient.planet.alliance);
		Assert.True(Game.Find("AllianceWindow/createView").activeSelf);
	}

	[Fact]
	public void ProfileFindPlayerAndViewTheirProfileAndPlanet () {
		Game.Boot("JdFind");
		Settle();
		Game.Tap("GameWindow/profileButton");
		Settle();
		Assert.Equal("JdFind", Text("ProfileWindow/profileView/usernameText"));

		TapTab("Find");
		Game.Type("ProfileWindow/findView/usernameInput", "za");
		Game.Tap("ProfileWindow/findView/findUserButton");
		Assert.True(Game.ServerSaw("cmd=user.search search=za"));
		Settle();
		TapRow("ProfileWindow/findResultsView", "zara", "profile");
		Settle();
		Assert.True(Game.ServerSaw("cmd=user.planet userId=zara"));
		Assert.Equal("CA Medal x2", Text("UserProfileWindow/honourText"));
		Assert.Equal("Outer Rim", Text("UserProfileWindow/allianceText"));
		Assert.Equal("600", Text("UserProfileWindow/ratingText"));

		Game.Tap("UserProfileWindow/viewPlanetButton");
		Settle();
		Assert.True(Game.Find("FleetWindow").activeInHierarchy);
	}
}

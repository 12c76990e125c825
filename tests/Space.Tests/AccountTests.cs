using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Start, sign-in and account, options, server offline or out of date, reminders and push.</summary>
public class AccountTests {
	/// <summary>Registers the commander, then starts the game as a signed-in player without waiting for anything.</summary>
	static void StartSignedIn (string commander) {
		Game.Start();
		GlobalCameraInputHandler.SetEnabled(true);
		SpaceClient.Init();
		// The assert expects Send to return null for a fresh commander; any other result stops the
		// test before the relaunch.
		Assert.Null(Game.Send(new RegisterRequest(commander, "pw-" + commander)));
		Game.Relaunch();
		EngineHost.LoadScene("InitWindow");
	}

	/// <summary>Runs frames until the condition holds or that many seconds of the wall clock pass (pings go by it).</summary>
	static bool RunUntilReal (Func<bool> condition, double seconds) {
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!condition()) {
			if (DateTime.Now > end) return false;
			// Each pass adds 1/30 s of game time and sleeps 5 ms, so the wall clock moves on for
			// requests running on other threads; a condition that never holds ends with false
			// after the given seconds.
			EngineHost.Frame(1f / 30f);
			Thread.Sleep(5);
		}
		return true;
	}

	internal static int Requests (string text) {
		// Locks the log while counting; each matching line counts once, so Requests("cmd=planet")
		// gives the number of planet requests logged so far.
		lock (Game.serverLog) { return Game.serverLog.FindAll(line => line.Contains(text)).Count; }
	}

	/// <summary>
	/// The GUID keeps this run's file apart from others in the temp folder; being static, the same
	/// path goes to every Serve call in the run.
	/// </summary>
	static readonly string usersFile = Path.Combine(Path.GetTempPath(), "space-tests-users-" + Guid.NewGuid().ToString("N") + ".json");

	/// <summary>
	/// Restarts the server stand-in on its port with the world of the test data and these reply files
	/// (null: its own data); registered commanders are kept in a file across the restart.
	/// </summary>
	internal static void Serve (params string[] replies) {
		string dir = null;
		if (replies.Length > 0) {
			dir = Path.Combine(Path.GetTempPath(), "space-tests-server-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "replies"));
			File.Copy(Path.Combine(AppContext.BaseDirectory, "world.json"), Path.Combine(dir, "world.json"));
			// Replies come in pairs, a command name then its JSON: Serve("planet", json) writes
			// replies/planet.json. An odd last entry is skipped because i + 1 must stay below the
			// length.
			for (int i = 0; i + 1 < replies.Length; i += 2) File.WriteAllText(Path.Combine(dir, "replies", replies[i] + ".json"), replies[i + 1]);
		}
		// The port comes from the default proxy, which this code expects Game.Start to have set to
		// a WebProxy; when no test has started the game yet, it is started first.
		if (!(HttpClient.DefaultProxy is WebProxy)) Game.Start();
		int port = ((WebProxy)HttpClient.DefaultProxy).Address.Port;
		GameServer.Server.Stop();
		GameServer.Server.Start(port, dir, usersFile);
	}

	/// <summary>Opens the profile window from GameWindow's button and taps its menu tab of that label.</summary>
	static void OpenProfileTab (string label) {
		// Opens the window only when it is not already up, so a second call in the same test just
		// switches tab.
		if (Game.Find("ProfileWindow") == null) {
			Game.Settle();
			Game.Tap("GameWindow/profileButton");
			Game.WaitFor("ProfileWindow");
			Game.Settle();
		}
		Game.TapTab(label);
	}

	[Fact]
	public void SignedInStartShowsConnectingUntilThePlanetComesThenPings () {
		StartSignedIn("Mintaka");
		Assert.True(EngineHost.RunUntil(() => Game.Find("LoadingWindow") != null, 10f), "no connecting dialog");
		EngineHost.Frame(0.1f);
		Assert.Contains("Connecting..", Game.Screen());
		Assert.True(EngineHost.RunUntil(() => Game.Find("LoadingWindow") == null, 10f), "the connecting dialog stayed up");
		Assert.True(Game.ServerSaw("cmd=planet username=mintaka"));
		Assert.NotNull(Game.Find("PlanetWindow"));
		Assert.Equal("planet-mintaka", SpaceClient.planet._id.ToString());

		// Counts the planet requests so far, then lowers the ping interval to 1 s; more than
		// planets + 1 means at least two new requests (3 before needs 5) within 10 real seconds.
		int planets = Requests("cmd=planet");
		Game.Find("StaticScripts/SpaceClientManager").GetComponent<SpaceClientManager>().pingTime = 1f;
		Assert.True(RunUntilReal(() => Requests("cmd=planet") > planets + 1, 10), "no periodic pings");
		Assert.Null(Game.Find("LoadingWindow"));
	}

	[Fact]
	public void StartWithoutConnectionWaitsAndRetriesUntilTheServerAnswers () {
		StartSignedIn("Alnitak");
		IWebProxy server = HttpClient.DefaultProxy;
		// Binding port 0 lets the OS pick a free port; stopping the listener leaves nothing there,
		// so requests through a proxy at that port fail to connect.
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		int deadPort = ((IPEndPoint)closed.LocalEndpoint).Port;
		closed.Stop();
		try {
			HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + deadPort);
			// While the start's windows still load the waiting window is not shown; the retry 5 s later shows it.
			Assert.True(RunUntilReal(() => Game.Find("WaitingWindow") != null, 8), "no waiting window");
			Game.Wait(0.5f);
			Assert.Contains("No internet connection", Game.Screen());
			Assert.Null(Game.Find("LoadingWindow"));
			Assert.False(GlobalCameraInputHandler.isEnabled());
		} finally {
			// Putting the server's proxy back lets the client's next retry get through.
			HttpClient.DefaultProxy = server;
		}
		Assert.True(RunUntilReal(() => Game.Find("WaitingWindow") == null, 10), "no retry closed the waiting window");
		Assert.True(Game.ServerSaw("cmd=planet username=alnitak"));
		Assert.True(GlobalCameraInputHandler.isEnabled());
	}

	[Fact]
	public void OutOfDateClientGetsTheOldVersionScreenWhoseButtonOpensTheStore () {
		try {
			// Makes the server answer the planet command with this error, which the test expects
			// to bring up the old-version screen.
			Serve("planet", "{\"error\": {\"code\": 997, \"desc\": \"Please update the game\"}}");
			StartSignedIn("Saiph");
			Assert.True(EngineHost.RunUntil(() => Game.Find("OldVersionWindow") != null, 10f), "no old-version screen");
			Game.Wait(1f);
			Assert.Null(Game.Find("GameWindow"));
			Game.Tap("OldVersionWindow/downloadButton");
			Assert.True(EngineHost.QuitRequested);
		} finally {
			// With no replies, dir stays null and the server restarts on its own data for the next
			// test.
			Serve();
		}
	}

	[Fact]
	public void BotBanLocksTheGameUntilAPingAfterTheBanFindsItLifted () {
		Serve();
		Game.Boot("Tarazed");
		SpaceClientManager manager = Game.Find("StaticScripts/SpaceClientManager").GetComponent<SpaceClientManager>();
		try {
			// Swaps in a planet reply carrying a bot ban; a 0.5 s ping interval makes the next
			// ping fetch it quickly.
			Serve("planet", "{\"planet\": {\"botBan\": {\"fails\": 2, \"banDate\": {\"in\": 2}}}}");
			manager.pingTime = 0.5f;
			Assert.True(RunUntilReal(() => Game.Find("WaitingWindow") != null, 5), "no waiting window");
			// A 50 s interval keeps the manager from pinging again while the lock message is
			// checked.
			manager.pingTime = 50f;
			Game.Wait(0.5f);
			Assert.Contains("Account locked for", Game.Screen());
			Assert.False(GlobalCameraInputHandler.isEnabled());
		} finally {
			Serve();
		}
		// After the restore, the test expects a later planet request to find no ban and close the
		// waiting window.
		Assert.True(RunUntilReal(() => Game.Find("WaitingWindow") == null, 10), "the ban did not lift");
		Assert.False(SpaceClient.planet.IsBotBanned());
	}

	[Fact]
	public void LoginSchedulesTheDailyReminder () {
		Game.Boot("Unukalhai");
		// 86400 s is one day; the extra 1200 s take the run past the one-day mark before the alert
		// is looked for.
		EngineHost.Run(86400f + 1200f, 600f);
		Game.WaitFor("AlertWindow");
		Assert.Contains("daily reward", Game.Screen());
	}

	[Fact]
	public void NewPushTokenIsSentToTheServer () {
		Game.Boot("Ankaa");
		Assert.True(Game.ServerSaw("cmd=pushtoken token=" + Device.Push.token + " username=ankaa"));
		try {
			Device.Push.SetToken("device-token-1");
			Game.Wait(1f);
			Assert.True(Game.ServerSaw("cmd=pushtoken token=device-token-1 username=ankaa"));
		} finally {
			Device.Push.SetToken(null);
		}
	}

	[Fact]
	public void OptionsToggleSoundAndFleetNotificationsRateAndQuit () {
		Game.Boot("Alkaid");
		OpenProfileTab("Options");
		string options = "ProfileWindow/optionsView/";
		Assert.Contains("SOUND ON", Game.Screen());
		Game.Tap(options + "SoundToggleButton");
		Assert.Equal("SOUND OFF", Game.Text(options + "SoundToggleButton/textMesh"));
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(SpaceManager.soundOn);

		Assert.Contains("FLEET NOTIFICATIONS ON", Game.Screen());
		Game.Tap(options + "ToggleNotificationsButton");
		Assert.Contains("FLEET NOTIFICATIONS OFF", Game.Screen());
		Assert.False(SpaceClient.showFleetAlerts);

		Assert.True(Game.Find(options + "RateThisAppButton").activeInHierarchy);
		Game.Tap(options + "RateThisAppButton");
		Assert.False(EngineHost.QuitRequested);
		Game.Tap(options + "QuitApplicationButton");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void RegisterSetEmailAndPasswordSignOutAndSignInAgain () {
		Game.Boot();
		Game.Tap("UsernameWindow/introButton");
		Game.Type("UsernameWindow/username", "Sadalsuud");
		Game.Tap("UsernameWindow/registerButton");
		Assert.True(EngineHost.RunUntil(() => Game.Find("UsernameWindow") == null, 10f), "registering did not close the sign-in window");
		Assert.True(Game.ServerSaw("cmd=register registerUsername=Sadalsuud"));
		// The user id is the lower-cased name: "Sadalsuud" becomes "sadalsuud".
		Assert.Equal("sadalsuud", (string)SpaceClient.user._id);

		OpenProfileTab("Profile");
		Game.Tap("ProfileWindow/profileView/accountAlertButton");
		Game.WaitFor("AlertAccountWindow");
		string form = "AlertAccountWindow/UpdatePasswordForm/";
		Game.Type(form + "passwordInput", "new-secret");
		Game.Type(form + "emailInput", "sadalsuud@example.org");
		Game.Tap(form + "submitButton");
		Assert.Equal("Changed!", Game.Text(form + "passwordInput"));
		// The server log shows the password as ***, so only the email can be matched.
		Assert.True(Game.ServerSaw("cmd=changePassword newPassword=*** newEmail=sadalsuud@example.org"));
		Game.Tap("AlertAccountWindow/closeButton");
		Assert.Null(Game.Find("AlertAccountWindow"));

		OpenProfileTab("Logout");
		// Logged collects the log output written during the action, and none of it may mention an
		// exception.
		Assert.DoesNotContain("Exception", Game.Logged(() => {
			Game.Tap("ProfileWindow/logoutView/logoutButton");
			Game.WaitFor("UsernameWindow");
		}));
		Assert.False(SpaceClient.isLoggedIn);
		Assert.Null(Game.Find("ProfileWindow"));

		Game.Tap("UsernameWindow/introButton");
		Game.Tap("UsernameWindow/loginViewButton");
		// The name is typed with spaces around it; the login command logged below carries it
		// without them.
		Game.Type("UsernameWindow/loginUsername", " Sadalsuud ");
		Game.Type("UsernameWindow/loginPassword", "new-secret");
		Game.Tap("UsernameWindow/loginButton");
		Assert.True(EngineHost.RunUntil(() => Game.Find("UsernameWindow") == null, 10f), "signing in did not close the sign-in window");
		Assert.True(Game.ServerSaw("cmd=login loginUsername=Sadalsuud loginPassword=***"));
		Assert.True(SpaceClient.isLoggedIn);
		Assert.Equal("sadalsuud@example.org", SpaceClient.user.email);
	}

	[Fact]
	public void SignOutNeedsAnEmailAndSignInErrorsStayOnTheForm () {
		Game.Boot("Alkes");
		OpenProfileTab("Logout");
		Game.Tap("ProfileWindow/logoutView/logoutButton");
		Game.WaitFor("AlertWindow");
		// Newlines become spaces because the message may wrap across lines on screen.
		Assert.Contains("You can't logout until you have set an Email and password!", Game.Screen().Replace("\n", " "));
		Assert.True(SpaceClient.isLoggedIn);

		// Booting with no name starts signed out; "Alkes" is already taken from the boot above, so
		// registering it again must fail.
		Game.Boot();
		Game.Tap("UsernameWindow/introButton");
		Game.Type("UsernameWindow/username", "Alkes");
		Game.Tap("UsernameWindow/registerButton");
		Assert.Contains("That commander name is taken.", Game.Screen().Replace("\n", " "));
		Game.Tap("LoadingWindow/closeButton");
		Assert.Null(Game.Find("LoadingWindow"));

		Game.Tap("UsernameWindow/loginViewButton");
		Game.Type("UsernameWindow/loginUsername", "Alkes");
		Game.Type("UsernameWindow/loginPassword", "wrong");
		Game.Tap("UsernameWindow/loginButton");
		Assert.Contains("Wrong commander name or password.", Game.Screen().Replace("\n", " "));
		Assert.False(SpaceClient.isLoggedIn);
		Assert.NotNull(Game.Find("UsernameWindow"));
	}
}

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
		Assert.Null(Game.Send(new RegisterRequest(commander, "pw-" + commander)));
		EngineHost.Reset(Application.persistentDataPath);
		EngineHost.LoadScene("InitWindow");
	}

	/// <summary>Runs frames until the condition holds or that many seconds of the wall clock pass (pings go by it).</summary>
	static bool RunUntilReal (Func<bool> condition, double seconds) {
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!condition()) {
			if (DateTime.Now > end) return false;
			EngineHost.Frame(1f / 30f);
			Thread.Sleep(5);
		}
		return true;
	}

	static int Requests (string text) {
		lock (Game.serverLog) { return Game.serverLog.FindAll(line => line.Contains(text)).Count; }
	}

	static int ServerPort { get { return ((WebProxy)HttpClient.DefaultProxy).Address.Port; } }

	static readonly string usersFile = Path.Combine(Path.GetTempPath(), "space-tests-users-" + Guid.NewGuid().ToString("N") + ".json");

	/// <summary>
	/// Restarts the server stand-in on its port with the world of the test data and these reply files
	/// (null: its own data); registered commanders are kept in a file across the restart.
	/// </summary>
	static void Serve (params string[] replies) {
		string dir = null;
		if (replies.Length > 0) {
			dir = Path.Combine(Path.GetTempPath(), "space-tests-server-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "replies"));
			File.Copy(Path.Combine(AppContext.BaseDirectory, "world.json"), Path.Combine(dir, "world.json"));
			for (int i = 0; i + 1 < replies.Length; i += 2) File.WriteAllText(Path.Combine(dir, "replies", replies[i] + ".json"), replies[i + 1]);
		}
		Game.Start();
		int port = ServerPort;
		GameServer.Server.Stop();
		GameServer.Server.Start(port, dir, usersFile);
	}

	[Fact]
	public void SignedInStartShowsConnectingUntilThePlanetComesThenPings () {
		StartSignedIn("Deneb");
		Game.WaitFor("LoadingWindow");
		EngineHost.Frame(0.1f);
		Assert.Contains("Connecting..", Game.Screen());
		Assert.True(EngineHost.RunUntil(() => Game.Find("LoadingWindow") == null, 10f), "the connecting dialog stayed up");
		Assert.True(Game.ServerSaw("cmd=planet username=deneb"));
		Assert.NotNull(Game.Find("PlanetWindow"));
		Assert.Equal("planet-deneb", SpaceClient.planet._id.ToString());

		int planets = Requests("cmd=planet");
		Game.Find("StaticScripts/SpaceClientManager").GetComponent<SpaceClientManager>().pingTime = 1f;
		Assert.True(RunUntilReal(() => Requests("cmd=planet") > planets + 1, 10), "no periodic pings");
		Assert.Null(Game.Find("LoadingWindow"));
	}

	[Fact]
	public void StartWithoutConnectionWaitsAndRetriesUntilTheServerAnswers () {
		IWebProxy server = HttpClient.DefaultProxy;
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		int deadPort = ((IPEndPoint)closed.LocalEndpoint).Port;
		closed.Stop();
		try {
			StartSignedIn("Mira");
			HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + deadPort);
			Game.WaitFor("WaitingWindow");
			Game.Wait(0.5f);
			Assert.Contains("No internet connection", Game.Screen());
			Assert.Null(Game.Find("LoadingWindow"));
			Assert.False(GlobalCameraInputHandler.isEnabled());
		} finally {
			HttpClient.DefaultProxy = server;
		}
		Assert.True(RunUntilReal(() => Game.Find("WaitingWindow") == null, 10), "no retry closed the waiting window");
		Assert.True(Game.ServerSaw("cmd=planet username=mira"));
		Assert.True(GlobalCameraInputHandler.isEnabled());
	}

	[Fact]
	public void OutOfDateClientGetsTheOldVersionScreenWhoseButtonOpensTheStore () {
		try {
			Serve("planet", "{\"error\": {\"code\": 997, \"desc\": \"Please update the game\"}}");
			StartSignedIn("Hadar");
			Game.WaitFor("OldVersionWindow");
			Assert.Null(Game.Find("GameWindow"));
			Assert.Null(Game.Find("StaticScripts"));
			Console.WriteLine(Game.Screen());
			Game.Tap("OldVersionWindow/downloadButton");
			Assert.True(EngineHost.QuitRequested);
		} finally {
			Serve();
		}
	}

	[Fact]
	public void BotBanLocksTheGameUntilTheBanEnds () {
		try {
			Serve("planet", "{\"planet\": {\"botBan\": {\"fails\": 2, \"banDate\": {\"in\": 4}}}}");
			StartSignedIn("Izar");
			Game.WaitFor("WaitingWindow");
			Game.Wait(0.5f);
			Assert.Contains("Account locked for", Game.Screen());
			Serve();
			Game.Wait(1f);
			Assert.NotNull(Game.Find("WaitingWindow"));
		} finally {
			Serve();
		}
		Assert.True(RunUntilReal(() => Game.Find("WaitingWindow") == null, 12), "the ban did not lift");
		Assert.False(SpaceClient.planet.IsBotBanned());
	}

	[Fact]
	public void LoginSchedulesTheDailyReminder () {
		Game.Boot("Wezen");
		EngineHost.Run(86400f + 1200f, 600f);
		Game.WaitFor("AlertWindow");
		Assert.Contains("daily reward", Game.Screen());
	}

	[Fact]
	public void NewPushTokenIsSentToTheServer () {
		Game.Boot("Adhara");
		try {
			Device.Push.SetToken("device-token-1");
			Game.Wait(1f);
			Assert.True(Game.ServerSaw("cmd=pushtoken token=device-token-1 username=adhara"));
		} finally {
			Device.Push.SetToken(null);
		}
	}
}

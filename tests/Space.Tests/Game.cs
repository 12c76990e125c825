using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the server stand-in once on a free loopback port and points the client's HTTP at it
/// through the default proxy, as http_proxy does for the player. Each test starts from a blank
/// engine with its own PlayerPrefs folder.
/// </summary>
public static class Game {
	static int port;
	public static readonly List<string> serverLog = new List<string>();

	public static void Start () {
		if (port == 0) {
			GameServer.Server.Log = line => { lock (serverLog) { serverLog.Add(line); } };
			port = GameServer.Server.Start(0, null);
			HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
		}
		lock (serverLog) { serverLog.Clear(); }
		string data = Path.Combine(Path.GetTempPath(), "space-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		// The last test's windows go first, while the statics they reach for (WindowManager's) are theirs.
		EngineHost.Reset(data);
		Restart.Statics();
	}

	/// <summary>A new start on this install: the windows go, then the statics are as a new process has them.</summary>
	public static void Relaunch () {
		EngineHost.Reset(Application.persistentDataPath);
		Restart.Statics();
	}

	/// <summary>
	/// Starts the game as the player does: the first scene, InitWindow, with a fresh install. With a
	/// commander name, that commander is registered first, so the start reconnects as a signed-in
	/// player; runs until the planet view is up.
	/// </summary>
	public static void Boot (string commander = null) {
		Start();
		GlobalCameraInputHandler.SetEnabled(true);
		if (commander != null) {
			SpaceClient.Init();
			// A name another test registered in this run signs in instead.
			ClientError error = Send(new RegisterRequest(commander, "pw-" + commander));
			if (error != null) {
				Assert.Null(Send(new LoginRequest(commander, "pw-" + commander)));
			}
			Relaunch();
		}
		EngineHost.LoadScene("InitWindow");
		Assert.True(EngineHost.RunUntil(() => Find("GameWindow") != null && Find("PlanetWindow") != null, 10f), "the planet view did not load");
		EngineHost.Run(1f);
	}

	/// <summary>
	/// Closes what the game opens over the windows on a first visit, the help panels and the
	/// server's alerts, as a player would, until none comes for a second.
	/// </summary>
	public static void Settle () {
		for (int quiet = 0; quiet < 2; ) {
			GameObject help = Find("HelpWindow");
			if (help != null && help.transform.childCount > 1) {
				Tap("HelpWindow/" + help.transform.GetChild(help.transform.childCount - 1).name + "/closeButton");
			} else if (Find("AlertItemWindow") != null) {
				Tap("AlertItemWindow/leftButton");
			} else {
				Wait(0.5f);
				quiet++;
			}
		}
	}

	/// <summary>Opens a window from GameWindow's button of that name, then settles.</summary>
	public static void Open (string button, string window) {
		Settle();
		Tap("GameWindow/" + button);
		WaitFor(window);
		Settle();
	}

	/// <summary>Taps the tab of that label in the menu bar the open window added, then settles.</summary>
	public static void TapTab (string label) {
		string path = "GameWindow/menu/topLeftContainer/@" + label;
		if (Find(path) == null) {
			path = "GameWindow/menu/topRightContainer/@" + label;
		}
		Tap(path);
		Settle();
	}

	public static string Text (string path) {
		return Find(path).GetComponent<TextMesh>().text;
	}

	public static GameObject Find (string path) {
		return EngineHost.Find(path);
	}

	/// <summary>Taps an object by its path, then lets a second of game time pass.</summary>
	public static void Tap (string path) {
		Assert.NotNull(Find(path));
		EngineHost.Tap(path);
		EngineHost.Run(1f);
	}

	/// <summary>Types into the on-screen keyboard that a tap on the object opens.</summary>
	public static void Type (string path, string text) {
		Assert.NotNull(Find(path));
		EngineHost.Type(path, text);
	}

	public static void Wait (float seconds) {
		EngineHost.Run(seconds);
	}

	/// <summary>Runs frames until the named window (a root object) is open and no load is pending.</summary>
	public static GameObject WaitFor (string window, float seconds = 10f) {
		Assert.True(EngineHost.RunUntil(() => Find(window) != null && Find(window).activeInHierarchy && !WindowManager.defaultManager.isLoading, seconds), window + " did not open");
		return Find(window);
	}

	public static string Screen () {
		return EngineHost.Screen();
	}

	/// <summary>Sends a request through SpaceClient.Send and runs frames until its reply is handled.</summary>
	public static ClientError Send<T> (T request) where T : SpaceRequest {
		bool done = false;
		ClientError result = null;
		SpaceClient.Send(request, (r, error) => { result = error; done = true; });
		Assert.True(EngineHost.RunUntil(() => done, 30f), "no reply to " + typeof(T).Name);
		return result;
	}

	/// <summary>Runs the steps and returns what the game logged meanwhile; it goes on to the console too.</summary>
	public static string Logged (Action steps) {
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			steps();
		} finally {
			Console.SetOut(console);
			console.Write(log);
		}
		return log.ToString();
	}

	public static bool ServerSaw (string text) {
		lock (serverLog) { return serverLog.Exists(line => line.Contains(text)); }
	}
}

/// <summary>
/// A request no script sends: the server stand-in's reply file for it, replies/<cmd>.json, brings
/// the planet into the state a test needs.
/// </summary>
class Ask : SpaceRequest {
	readonly string cmd;
	public Ask (string cmd) { this.cmd = cmd; }
	public override void Populate (AuthWWWForm form) { form.Add("cmd", cmd); }
}

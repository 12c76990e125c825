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
		EngineHost.Reset(data);
	}

	/// <summary>Sends a request through SpaceClient.Send and runs frames until its reply is handled.</summary>
	public static ClientError Send<T> (T request) where T : SpaceRequest {
		bool done = false;
		ClientError result = null;
		SpaceClient.Send(request, (r, error) => { result = error; done = true; });
		Assert.True(EngineHost.RunUntil(() => done, 30f), "no reply to " + typeof(T).Name);
		return result;
	}

	public static bool ServerSaw (string text) {
		lock (serverLog) { return serverLog.Exists(line => line.Contains(text)); }
	}
}

/*
 * Keeps the client session alive and reacts to server events. Static SchedulePing queues future
 * times, merging ones that fall within 2 seconds of each other. Each frame Update sends one ping
 * when any queued time has passed, or when pingTime seconds pass with no ping. Login and logout
 * arriving while a window loads are deferred through two flags and retried in Update. Handlers are
 * attached in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public class SpaceClientManager : StaticScript {

	/// <summary>
	/// Seconds between regular pings; pingEvent counts from its last Reset, which SendPing
	/// performs.
	/// </summary>
	public float pingTime = 50f;
	public TimedEvent pingEvent = new TimedEvent();

	/// <summary>
	/// Queued times closer than this many seconds are merged into one.
	/// </summary>
	public const int MIN_PING_DISTANCE = 2;

	bool delayedLogin;
	bool delayedLogout;

	/// <summary>
	/// Saved player pref holding the last push token the server replied to.
	/// </summary>
	static DefaultedPlayerPrefString deviceToken = new DefaultedPlayerPrefString("SpaceClientLastToken",string.Empty);

	/// <summary>
	/// Static and shared, so pings queued before this object exists are still sent by Update.
	/// </summary>
	static List<MongoDate> pings = new List<MongoDate>();
	public static void SchedulePing(MongoDate date) {
		// Times not in the future are ignored.
		if (SpaceClient.GetSecondsBetween(date) <= 0)
			return;

		// Only the first nearby entry is merged. Example: with 100 queued, adding 101 replaces it
		// with 101; adding 102 keeps both, as the gap of 2 is not below the limit.
		MongoDate pingDate = pings.Find(obj => Mathf.Abs(obj.sec - date.sec) < MIN_PING_DISTANCE);
		if (pingDate != null) {
			pings.Remove(pingDate);
			date = date.sec > pingDate.sec ? new MongoDate(date.sec) : new MongoDate(pingDate.sec);
		}

		pings.Add(date);
	}

	void OnEnable() {
		SpaceClient.OnLogin+= HandleLogin;
		SpaceClient.OnLogout+= HandleLogout;
		SpaceClient.OnServerOffline+= HandleServerOffline;
        SpaceClient.OnClientOutOfDate += HandleClientOutOfDate;
		SpaceClient.OnBotBan+= HandleBotBan;
		Notifications.OnNewToken += HandleNewNotificationToken;
		GameWindow.OnPlanetUpdated+= HandlePlanetUpdated;
		SessionHandler.onNewSession += HandleNewSession;
	}

	private void HandleNewNotificationToken(string token) {
		if (string.IsNullOrEmpty (token))
			return;

		// The token is sent only while logged in; HandleLogin resends it once login completes.
		if(SpaceClient.isLoggedIn)
		SpaceClient.Send(new PushTokenRequest(token), (request, error) => {
			deviceToken.current = token;
		});
	}

	private void HandleNewSession() {
		HandleNewNotificationToken (Notifications.GetToken ());
		if (SpaceClient.isLoggedIn)
			SendPing ();
	}

	void OnDisable() {
		SpaceClient.OnLogin-= HandleLogin;
		SpaceClient.OnLogout-= HandleLogout;
		SpaceClient.OnServerOffline-= HandleServerOffline;
        SpaceClient.OnClientOutOfDate -= HandleClientOutOfDate;
		SpaceClient.OnBotBan-= HandleBotBan;
		Notifications.OnNewToken -= HandleNewNotificationToken;
		GameWindow.OnPlanetUpdated-= HandlePlanetUpdated;
		SessionHandler.onNewSession -= HandleNewSession;
	}

	void HandleBotBan (BotBan ban)
	{
		WaitingWindow.Show (ban);
		// One second past the ban date, so the ping lands after the ban ends.
		SchedulePing (ban.banDate.AddSeconds (1));
	}
	
	void HandleServerOffline (string reason) {
		if(SpaceClient.isLoggedIn) {
			LoadingWindow.Hide();
			WaitingWindow.Show(reason);
			// Five seconds on: the server's clock as last heard (the 1970 epoch before any reply) plus the time since.
			SchedulePing(SpaceClient.serverTime.AddSeconds(5 + (int)(System.DateTime.Now - SpaceClient.localTime).TotalSeconds));
		}
	}

    private void HandleClientOutOfDate(string message) {
        LoadingWindow.Hide();

        // Destroys the shared StaticScripts object, if present, before loading the
        // OldVersionWindow scene.
        GameObject staticScripts = GameObject.Find("StaticScripts");
        if (staticScripts != null) {
            Destroy(staticScripts);
        }

        Application.LoadLevel("OldVersionWindow");
    }

	void HandlePlanetUpdated () {
		if (SpaceClient.planet == null)
			return;
		// Two pings per fleet, 3 and 10 seconds after it ends. They are 7 seconds apart, so they
		// are never merged with each other.
		foreach(Fleet fleet in SpaceClient.planet.fleets){
			SchedulePing(new MongoDate (fleet.end.sec + 3));
			SchedulePing(new MongoDate(fleet.end.sec + 10));
		}
	}

	void Start () {
		gameObject.name = "SpaceClientManager";
		ShowConnectingDialog ();
	}

	void OnApplicationPause (bool pause) {
		// Pings when the app goes to the background; resuming is left to the new-session handler.
		if (pause && SpaceClient.isLoggedIn)
			SendPing ();
	}

	void ShowConnectingDialog() {
		// Unity's overloaded equality makes this true once the component is destroyed, for example
		// after a scene load before the callback runs.
		if (this == null)
			return;
		if (SpaceClient.isLoggedIn) {
			LoadingWindow.Show("Connecting..", () => {
				SpaceClient.Send(new PlanetRequest(), (PlanetRequest request, ClientError error) => {
					if(error != null) {
						// A failed planet request goes through the offline path, which shows the
						// waiting window and queues a retry ping.
						HandleServerOffline("Connecting...\n( No internet connection )");
					}else{
						LoadingWindow.Hide();
					}
				});
			});
		}
	}
	
	void SendPing() {
		UpdateTapjoyUser ();
		pingEvent.Reset ();
		// Without a primary planet there is nothing to request, so the connecting dialog is shown
		// instead.
		if (SpaceClient.user.primaryPlanet == null) {
			ShowConnectingDialog ();
			return;
		}
		SpaceClient.Send(new PlanetRequest(), (request, error) => {
			
		});
		UpdateTapjoyUser ();
	}

	void Update () {
		if (delayedLogout)
			HandleLogout();
		else if(delayedLogin)
			HandleLogin();

		// Removes every due time but sends a single ping, however many were due.
		int pingCount = pings.RemoveAll (obj => SpaceClient.GetSecondsBetween (obj) <= 0);
		if (pingCount > 0) {
			SendPing ();
		}
	
		if (pingEvent.secondsSinceUpdate >= pingTime && SpaceClient.isLoggedIn) {
			SendPing();
		}else if(pingEvent.secondsSinceUpdate >= pingTime && !SpaceClient.isLoggedIn) {
			pingEvent.Reset ();
		}
	}

	void HandleLogout () {
		// The caches are cleared on every call, including the deferred retries from Update.
		pings.Clear ();

		MailBoxView.SwapMailCache ();

		AllianceDetailView.cache.RemoveAll ();
		PlanetLeagueView.cache.RemoveAll ();

		if (WindowManager.defaultManager.isLoading) {
			// Logout wins over a pending login. Update calls back here each frame until loading
			// ends.
			delayedLogout = true;
			delayedLogin = false;
			return;
		}

		delayedLogout = false;


		List<Window> windows = new List<Window>();
		// Closes windows from a copy, so the loop does not walk the manager's own list.
		windows.AddRange(WindowManager.defaultManager.windows);
		windows.ForEach (obj => {
			obj.Close();
		});
		// Reloading the GameWindow scene starts the session again from scratch.
		Application.LoadLevel("GameWindow");
	}

	void UpdateTapjoyUser () {
	}

	void HandleLogin () {	
		UpdateTapjoyUser ();
		// Deferred like logout. A later logout clears this flag, so a stale login is not replayed.
		if (WindowManager.defaultManager.isLoading) {
			delayedLogin = true;
			delayedLogout = false;
			return;
		}

		pings.Clear ();
		HandleNewNotificationToken (Notifications.GetToken ());
		delayedLogin = false;
	}
}

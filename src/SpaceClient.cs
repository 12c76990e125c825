/*
 * Static client that sends every server request as a form post and keeps the logged-in user's
 * state. Send builds the form from the request, credentials, a command counter, the last input
 * position and any pending local edits. On reply, ProcessResult syncs server time, raises error
 * events, and updates the codex, planet, user and login state; only then do the request's OnResult
 * and callback run. Colour, experience and commander edits apply to the planet at once and stay
 * pending until a server planet confirms them. UpdatePlanet reapplies pending edits onto each new
 * planet. Credentials, codex version and the last reply persist in PlayerPrefs so Init can restore
 * them.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

/// Client singleton.
/// @ingroup Client
public class SpaceClient
{
	public const int BATTLE_ENGINE_VERSION = 1;

	public const int ERROR_CODE_OFFLINE = 999;
	/// <summary>
	/// Shares the value 999 with ERROR_CODE_OFFLINE, so the two compare equal.
	/// </summary>
	public const int ERROR_CODE_NO_CONNECTION = 999;
	public const int ERROR_CODE_BANNED = 998;
	public const int ERROR_CODE_OUT_OF_DATE = 997;
	public const int ERROR_CODE_NO_SUCH_USER = 996;

	public const string SERVER_ADDRESS = "http://api.spacegame.example/";
	public const string SERVER = "Alpha";

	/// <summary>
	/// Values of planet.commanders.active, as set by SetAttackCommander and SetDefenseCommander.
	/// </summary>
	public enum AttackCommanderType { Attack, Defense }

	public static User user = new User();
	public static Planet planet = new Planet();

	private static SpaceClientIO io;
	private static int requestCount = 0;
	private static int cmdId = 0;

	private static DateTime bandwidthCounterStart = DateTime.Now;
	private static double bandwidthTotal = 0;
	private static double bandwidthTotalCount = 0;
	private static DateTime requestCounterStart = DateTime.Now;
	private static double requestTotal = 0;

	public static MongoDate serverTime = new MongoDate();
	public static DateTime localTime = DateTime.Now;

	private static string pendingPlayerColor = null;
	private static int updateExpSpendAttack = 0;
	private static int realExpSpendAttack = 0;
	private static int updateExpSpendDefense = 0;
	private static int realExpSpendDefense = 0;
	private static int targetCommander = -1;
	private static int realCommander = -1;

	public static Vector3 lastInputPos;

	public static event Action OnLogin;
	public static event Action OnLogout;
	public static event Action<string> OnServerOffline;
	public static event Action<string> OnClientOutOfDate;
	public static event Action OnRequestComplete;
	public static event Action<BotBan> OnBotBan;

	public static Version clientVersion {
		get { return new Version(GameSettings.instance.buildSettings.version); }
	}

	public static string externalReferenceUserID {
		// Example: when not logged in this yields "_||Alpha".
		get { return ((isLoggedIn && user != null) ? user._id.ToString() : "_") + "||" + SERVER; }
	}

	private static string username {
		get { return PlayerPrefs.GetString("SpaceClient_username", string.Empty); }
		set { PlayerPrefs.SetString("SpaceClient_username", value); }
	}

	private static string userKey {
		get { return PlayerPrefs.GetString("SpaceClient_userKey", string.Empty); }
		set { PlayerPrefs.SetString("SpaceClient_userKey", value); }
	}

	public static int codexVersion {
		get { return PlayerPrefs.GetInt("SpaceCodexVersion", 1); }
		set { PlayerPrefs.SetInt("SpaceCodexVersion", value); }
	}

	/// <summary>
	/// Login state rests only on a stored username.
	/// </summary>
	public static bool isLoggedIn {
		get { return !string.IsNullOrEmpty(username); }
	}

	private static string lastPlanetJson {
		get { return PlayerPrefs.GetString("SpaceClient_lastPlanetJson", string.Empty); }
		set { PlayerPrefs.SetString("SpaceClient_lastPlanetJson", value); }
	}

	public static bool showFleetAlerts {
		get { return PlayerPrefs.GetInt("showFleetAlerts", 1) == 1; }
		set { PlayerPrefs.SetInt("showFleetAlerts", value ? 1 : 0); }
	}

	public static void SetAttackCommander()
	{
		if (planet != null) {
			// Sets both the displayed commander and targetCommander. Send posts updateCommander
			// while this differs from realCommander.
			planet.commanders.active = targetCommander = (int)AttackCommanderType.Attack;
			GameWindow.RaisePlanetUpdated();
		}
	}

	public static void SetDefenseCommander()
	{
		if (planet != null) {
			planet.commanders.active = targetCommander = (int)AttackCommanderType.Defense;
			GameWindow.RaisePlanetUpdated();
		}
	}

	public static void UpdatePlayerColour(Color newColour)
	{
		if (planet != null) {
			planet.colour = newColour;
			// Sent as hex on every request until a server planet comes back with the same colour.
			pendingPlayerColor = ColorExtensions.ToHex(newColour);
			GameWindow.RaisePlanetUpdated();
		}
	}

	public static void IncrementSpendExpDefense(int amount)
	{
		SpendExpDefense(updateExpSpendDefense + amount);
		GameWindow.RaisePlanetUpdated();
	}

	/// <summary>
	/// The amount is a total spend target. It is clamped to at least the server-confirmed spend,
	/// and only its difference from the current pending total moves against available experience,
	/// and only if enough is available. Example: real 10, pending 12, available 5; Increment(4)
	/// gives a target of 16 and a difference of 4, so pending becomes 16 and available 1.
	/// Increment(-10) gives a target of 6, clamped to 10, which returns 2.
	/// </summary>
	private static void SpendExpDefense(int amount)
	{
		if (planet != null) {
			amount = Math.Max(realExpSpendDefense, amount);
			int difference = amount - updateExpSpendDefense;
			if (difference <= planet.commanders.availiableExp) {
				updateExpSpendDefense = amount;
				planet.commanders.defenseExp += difference;
				planet.commanders.availiableExp -= difference;
			}
		}
	}

	public static void IncrementSpendExpAttack(int amount)
	{
		SpendExpAttack(updateExpSpendAttack + amount);
		GameWindow.RaisePlanetUpdated();
	}

	/// <summary>
	/// Same rules as SpendExpDefense, applied to attack experience.
	/// </summary>
	private static void SpendExpAttack(int amount)
	{
		if (planet != null) {
			amount = Math.Max(realExpSpendAttack, amount);
			int difference = amount - updateExpSpendAttack;
			if (difference <= planet.commanders.availiableExp) {
				updateExpSpendAttack = amount;
				planet.commanders.attackExp += difference;
				planet.commanders.availiableExp -= difference;
			}
		}
	}

	public static float GetSecondsBetween(MongoDate target)
	{
		// The server-side gap between the target and the last received server time is applied to
		// the local clock at that moment. Example: target 100 s after serverTime, reply received
		// 30 s ago, gives 70. The result is negative once the target has passed.
		double offset = target.sec - serverTime.sec;
		return (float)(localTime.AddSeconds(offset) - DateTime.Now).TotalSeconds;
	}

	public static DateTime GetLocalTime(MongoDate target)
	{
		return DateTime.Now.AddSeconds(GetSecondsBetween(target));
	}

	public static DateTime GetServerTime(MongoDate target)
	{
		DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		// The epoch has Unspecified kind, which ToLocalTime treats as UTC.
		date = date.AddSeconds(target.sec).ToLocalTime();
		return date;
	}

	public static void Init()
	{
		// Runs its body once. Cached planet and user are restored only when a username is also
		// stored.
		if (io == null) {
			io = new GameObject().AddComponent<SpaceClientIO>();
			if (!string.IsNullOrEmpty(lastPlanetJson) && isLoggedIn) {
				JSONWrapper json = new JSONWrapper(lastPlanetJson);
				json.Get<Planet>("planet", ref planet);
				json.Get<User>("user", ref user);
			}
		}
	}

	private static Planet UpdatePlanet(Planet newPlanet)
	{
		// Fleets are captured before replacement so new incoming attacks can be told apart by id
		// below.
		List<Fleet> knownFleets = (planet != null && planet.fleets != null) ? planet.fleets : new List<Fleet>();
		planet = newPlanet;
		// A pending colour is cleared once the server echoes it; otherwise it overrides the server
		// colour.
		if (!string.IsNullOrEmpty(pendingPlayerColor)) {
			if (ColorExtensions.ToHex(planet.colour) == pendingPlayerColor) {
				pendingPlayerColor = null;
			} else {
				planet.colour = ColorExtensions.FromHex(pendingPlayerColor);
			}
		}

		realCommander = planet.commanders.active;
		// -1 means there is no local choice, so the server's commander is adopted.
		planet.commanders.active = targetCommander = (targetCommander == -1) ? realCommander : targetCommander;

		realExpSpendAttack = planet.commanders.attackExp;
		// Example: the server reports 12 and the local pending total is 16. pendingAttack is 16,
		// the pending total resets to 12, and SpendExpAttack(16) moves the 4 again from the new
		// available experience.
		int pendingAttack = Mathf.Max(realExpSpendAttack, updateExpSpendAttack);
		updateExpSpendAttack = realExpSpendAttack;
		if (realExpSpendAttack != pendingAttack) {
			SpendExpAttack(pendingAttack);
		}

		realExpSpendDefense = planet.commanders.defenseExp;
		int pendingDefense = Mathf.Max(realExpSpendDefense, updateExpSpendDefense);
		updateExpSpendDefense = realExpSpendDefense;
		if (realExpSpendDefense != pendingDefense) {
			SpendExpDefense(pendingDefense);
		}

		GameWindow.RaisePlanetUpdated();

		// Schedules a local notification for each building status type "u", "c" or "r" at its end
		// time. Other types are ignored.
		planet.buildings.ForEach(delegate (Building building) {
			if (building.status != null) {
				if (building.status.type == "u") {
					string message = "Your " + building.type.ToString() + " has finished construction";
					LocalNotifications.AddNotification(building.type.ToString(), message, GetLocalTime(building.status.end));
				} else if (building.status.type == "c") {
					string message = string.Format("Your {0} {1}{2} ready!", StringExtensions.ThousandSeperate(building.status.amount), StringExtensions.Wordify(building.status.ship.ToString()), (building.status.amount > 1) ? "s are" : " is");
					LocalNotifications.AddNotification(building.status.ship.ToString(), message, GetLocalTime(building.status.end));
				} else if (building.status.type == "r") {
					string message = string.Format("Your {0} research is complete", StringExtensions.Wordify(building.status.research.ToString()));
					LocalNotifications.AddNotification(building.status.research.ToString(), message, GetLocalTime(building.status.end));
				}
			}
		});

		if (showFleetAlerts) {
			planet.fleets.ForEach(delegate (Fleet fleet) {
				// Own fleets aimed elsewhere get an arrival note. Other owners get an arrival
				// note, plus one 2 seconds out only if the fleet id was absent from the previous
				// planet. Keys are the MD5 of the message, so identical texts share a key.
				if (fleet.owner == planet.owner) {
					if (fleet.target != planet._id) {
						string message = "Your fleet has arrived at its target, check the battle reports!";
						LocalNotifications.AddNotification(StringExtensions.MD5(message), message, GetLocalTime(fleet.end));
					}
				} else {
					string message = string.Format("An attack fleet from {0} arrived at your planet!", fleet.owner);
					LocalNotifications.AddNotification(StringExtensions.MD5(message), message, GetLocalTime(fleet.end));
					if (knownFleets.Find(known => known._id == fleet._id) == null) {
						message = string.Format("Incoming attack fleet from {0}!", fleet.owner);
						LocalNotifications.AddNotification(StringExtensions.MD5(message), message, DateTime.Now.Add(new TimeSpan(0, 0, 2)));
					}
				}
			});
		}

		if (planet.IsBotBanned()) {
			RaiseBotBan(planet.botBan);
		}
		return planet;
	}

	public static void Logout()
	{
		// The request is built while credentials are still set, because Send reads them
		// synchronously. Its reply is discarded.
		Send<PlanetRequest>(new PlanetRequest(), delegate (PlanetRequest request, ClientError error) {});
		username = string.Empty;
		userKey = string.Empty;
		cmdId = 0;
		lastPlanetJson = string.Empty;
		user = new User();
		planet = new Planet();
		updateExpSpendAttack = 0;
		realExpSpendAttack = 0;
		updateExpSpendDefense = 0;
		realExpSpendDefense = 0;
		targetCommander = -1;
		realCommander = -1;
		pendingPlayerColor = null;
		RaiseLogoutEvent();
	}

	private static void RaiseLoginEvent()
	{
		if (OnLogin != null) {
			OnLogin();
		}
	}

	private static void RaiseLogoutEvent()
	{
		if (OnLogout != null) {
			OnLogout();
		}
	}

	private static void RaiseOfflineEvent(string reason)
	{
		if (OnServerOffline != null) {
			OnServerOffline(reason);
		}
	}

	private static void RaiseOutdatedEvent(string message)
	{
		if (OnClientOutOfDate != null) {
			OnClientOutOfDate(message);
		}
	}

	private static void RaiseBotBan(BotBan ban)
	{
		if (OnBotBan != null) {
			OnBotBan(ban);
		}
	}

	private static void RaiseRequestComplete()
	{
		if (OnRequestComplete != null) {
			OnRequestComplete();
		}
	}

	public static void Send<T>(T request, Action<T, ClientError> onComplete) where T : SpaceRequest
	{
		ClientError error = new ClientError() { code = -1, description = "Server error" };
		AuthWWW www = new AuthWWW(SERVER_ADDRESS, GameSettings.instance.buildSettings.projectKey, null);

		request.Populate(www.form);
		if (!string.IsNullOrEmpty(username)) {
			www.form.Add("username", username);
			// Only the MD5 of key plus username is posted.
			www.form.Add("userKey", StringExtensions.MD5(userKey + username));
		}
		// Post-increment, so each request carries a distinct id. After Logout resets it to 0, a
		// reply carrying an older id exceeds the counter and is skipped in ProcessResult.
		www.form.Add("cmdId", (cmdId++).ToString());
		www.form.Add("server", SERVER);
		www.form.Add("clientVersion", clientVersion.ToString());

		Debug.LogWarning(lastInputPos);
		// Pixel position divided by screen size gives a 0-1 fraction when inside the screen.
		Vector3 viewportPos = new Vector3(lastInputPos.x / Screen.width, lastInputPos.y / Screen.height, 0f);
		InputInfo input = new InputInfo((int)lastInputPos.x, (int)lastInputPos.y, viewportPos.x, viewportPos.y);
		www.form.Add("xS", input.xS);
		www.form.Add("yS", input.yS);
		www.form.Add("xV", input.xV);
		www.form.Add("yV", input.yV);

		if (!string.IsNullOrEmpty(pendingPlayerColor)) {
			www.form.Add("updateColour", pendingPlayerColor);
		}
		// Pending values are sent only while they differ from the server-confirmed ones.
		if (updateExpSpendAttack != realExpSpendAttack) {
			www.form.Add("updateExpSpendAttack", updateExpSpendAttack);
		}
		if (updateExpSpendDefense != realExpSpendDefense) {
			www.form.Add("updateExpSpendDefense", updateExpSpendDefense);
		}
		if (targetCommander != realCommander) {
			www.form.Add("updateCommander", targetCommander);
		}

		Version lastInstalledVersion = (Version)PlayerPrefs.GetString("lastInstalledClientVersion", GameSettings.instance.buildSettings.version);
		Version installedVersion = (Version)GameSettings.instance.buildSettings.version;
		// A changed installed build resets the codex version to 1, so the next reply can carry a
		// fresh codex.
		if (lastInstalledVersion != installedVersion) {
			codexVersion = 1;
			PlayerPrefs.SetString("lastInstalledClientVersion", (string)installedVersion);
		}
		www.form.Add("codexVersion", codexVersion);
		www.form.Add("language", "EN");

		www.Send(delegate (AuthWWW.Result result) {
			// Connection failures skip ProcessResult, so server time and state are untouched.
			if (result.error != null && result.error.IsConnectionError()) {
				error = new ClientError() { code = ERROR_CODE_NO_CONNECTION, description = "No internet connection" };
				RaiseOfflineEvent(error.description);
			} else {
				error = ProcessResult(result.json);
			}
			// OnResult gets an empty object when there is no reply JSON. It runs after shared
			// state is updated and before onComplete.
			request.OnResult(result.json ?? new JSONWrapper("{}"), error);
			if (onComplete != null) {
				onComplete(request, error);
			}
		});
	}

	private static ClientError ProcessResult(JSONWrapper json)
	{
		// Captured before any update, to detect login or logout later.
		string previousUsername = username.ToLower();
		json.Get<MongoDate>("serverTime", ref serverTime);
		// serverTime and localTime are paired here for GetSecondsBetween.
		localTime = DateTime.Now;

		ClientError error = new ClientError();
		if (json.Get<ClientError>("error", ref error)) {
			if (error.code == ERROR_CODE_OFFLINE) {
				RaiseOfflineEvent(error.description);
			} else if (error.code == ERROR_CODE_OUT_OF_DATE) {
				RaiseOutdatedEvent(error.description);
			}
		} else {
			error = null;
			RaiseRequestComplete();
		}

		// The codex is replaced only when the server's version is newer and the reply includes the
		// codex itself.
		if (codexVersion < json.GetInt("codexVersion", 1)) {
			JSONWrapper codex = new JSONWrapper();
			if (json.Get("codex", ref codex)) {
				Codex.instance.PopulateFromJSON(codex);
				codexVersion = json.GetInt("codexVersion", 1);
			}
		}

		// A reply without cmdId defaults to the current counter and passes.
		if (json.GetInt("cmdId", cmdId) <= cmdId) {
			userKey = json.GetString("userKey", userKey);
			Planet newPlanet = new Planet();
			if (json.Get<Planet>("planet", ref newPlanet)) {
				UpdatePlanet(newPlanet);
				// The whole reply is cached so Init can restore planet and user.
				lastPlanetJson = json.ConvertToJSON();
			}

			if (error != null && (error.code == ERROR_CODE_OFFLINE || error.code == ERROR_CODE_OUT_OF_DATE)) {
				// After the increment below this becomes 0, so the next successful reply counts as
				// a first reply and raises login.
				requestCount = -1;
			} else if (error != null && error.code == ERROR_CODE_NO_SUCH_USER) {
				username = string.Empty;
				userKey = string.Empty;
				RaiseLogoutEvent();
			} else if (error == null) {
				if (!isLoggedIn) {
					// A username is adopted from the reply only when none is stored.
					username = json.GetString("username", username).ToLower();
				}
				json.Get<User>("user", ref user);
				// On a username change or the first reply, an empty name raises logout (if one
				// existed) and resets cmdId; otherwise login is raised.
				if (username != previousUsername || requestCount == 0) {
					if (string.IsNullOrEmpty(username)) {
						if (!string.IsNullOrEmpty(previousUsername)) {
							RaiseLogoutEvent();
						}
						cmdId = 0;
					} else {
						RaiseLoginEvent();
					}
				}
			}
		}
		requestCount++;
		return error;
	}

	/// <summary>
	/// Holds the pixel position as integers and the viewport fraction as floats, posted as xS, yS,
	/// xV and yV.
	/// </summary>
	public class InputInfo
	{
		public readonly int xS;
		public readonly int yS;
		public readonly float xV;
		public readonly float yV;

		public InputInfo(int xS, int yS, float xV, float yV)
		{
			this.xS = xS;
			this.yS = yS;
			this.xV = xV;
			this.yV = yV;
		}
	}
}

using System;
using System.Collections.Generic;

/// <summary>
/// The settings that ship with the build: its version and project key, and the game definition
/// (values in `data`, alert groups by window name, the analytics events that are tracked).
/// An alert group is {"alerts": [AlertDefinition, ...]}; opening the shop offers elite to a player
/// without it, opening the profile offers the account form to a player without an email.
/// </summary>
public class GameSettings {
	private const string SETTINGS = @"{
		""build"": { ""version"": ""1.0.0"", ""projectKey"": ""space-client"" },
		""definition"": {
			""data"": {
				""moreGamesURL"": ""http://www.game-backend.example/more/"",
				""storeURL"": ""http://www.game-backend.example/store/"",
				""rateURL"": ""http://www.game-backend.example/rate/""
			},
			""alerts"": {
				""ShopWindow"": { ""alerts"": [
					{ ""type"": ""custom_elite"", ""criteria"": [ { ""type"": ""EliteCriteria"", ""elite"": false } ] }
				] },
				""ProfileWindow"": { ""alerts"": [
					{ ""type"": ""custom_account"", ""criteria"": [ { ""type"": ""EmailCriteria"" } ] }
				] }
			},
			""rawplot"": [
				""build_building"", ""speed_building"", ""research"", ""speed_research"", ""build_spaceship"",
				""speed_ship"", ""dispatch_fleet"", ""complete_mission"", ""daily_reward"", ""buy_shield"",
				""buy_holiday_shield"", ""buy_holidayshield"", ""create_alliance"", ""join_alliance"",
				""register_name"", ""enter_name"", ""intro_slide"", ""connect_facebook"", ""purchase"",
				""purchase_invalid"", ""offerClick"", ""CodeRedeemed"", ""viewDivision"", ""viewLeagues""
			]
		}
	}";

	private static GameSettings _instance;

	public static event Action gameSettingsUpdated;

	public BuildSettings buildSettings = new BuildSettings();
	public GameDefinition definition = new GameDefinition();

	/// <summary>
	/// Loaded on first use if Init has not run.
	/// </summary>
	public static GameSettings instance {
		get {
			if (_instance == null) {
				Init();
			}
			return _instance;
		}
	}

	public static void Init() {
		if (_instance != null) {
			return;
		}
		JSONWrapper json = new JSONWrapper(SETTINGS);
		GameSettings settings = new GameSettings();
		json.Get("build", ref settings.buildSettings);
		json.Get("definition", ref settings.definition);
		_instance = settings;
		if (gameSettingsUpdated != null) {
			gameSettingsUpdated();
		}
	}
}

public class BuildSettings : IJSONEntity {
	public string version = string.Empty;
	public string projectKey = string.Empty;

	public void PopulateFromJSON(JSONWrapper json) {
		json.Get("version", ref version);
		json.Get("projectKey", ref projectKey);
	}
}

public class GameDefinition : IJSONEntity {
	public DefaultString crashLogURL = new DefaultString { name = "crashLogURL" };
	public DefaultString moreGamesURL = new DefaultString { name = "moreGamesURL" };
	public JSONWrapper data = new JSONWrapper();
	private JSONWrapper alerts = new JSONWrapper();
	private List<string> rawplot = new List<string>();

	public void PopulateFromJSON(JSONWrapper json) {
		json.Get("data", ref data);
		json.Get("alerts", ref alerts);
		json.Get("rawplot", ref rawplot);
	}

	/// <summary>
	/// Fills the definition with the alert group named `name`; false when there is none.
	/// </summary>
	public bool GetAlert(ref AlertGroupDefinition definition, string name) {
		return alerts.Get(name, ref definition);
	}

	/// <summary>
	/// Names the item after the event when that event is tracked; false when it is not.
	/// </summary>
	public bool GetRawplotItem(ref RawplotItem item, string name) {
		if (!rawplot.Contains(name)) {
			return false;
		}
		if (item == null) {
			item = new RawplotItem();
		}
		item.name = name;
		return true;
	}
}

/// <summary>
/// A text setting: the value named `name` in the game definition's data, else defaultedValue.
/// </summary>
public class DefaultString {
	public string name;
	public string defaultedValue;

	public static implicit operator string(DefaultString setting) {
		return GameSettings.instance.definition.data.GetString(setting.name, setting.defaultedValue);
	}
}

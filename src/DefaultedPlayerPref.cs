using UnityEngine;

/// <summary>
/// An int kept in PlayerPrefs under key, reading defaultValue until it is first set.
/// </summary>
public class DefaultedPlayerPrefInt {
	private readonly string key;
	private readonly int defaultValue;

	public DefaultedPlayerPrefInt(string key, int defaultValue) {
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public int current {
		get { return PlayerPrefs.GetInt(key, defaultValue); }
		set { PlayerPrefs.SetInt(key, value); }
	}
}

/// <summary>
/// A bool kept in PlayerPrefs (as 1 or 0) under key.
/// </summary>
public class DefaultedPlayerPrefBool {
	private readonly string key;
	private readonly bool defaultValue;

	public DefaultedPlayerPrefBool(string key, bool defaultValue) {
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public bool current {
		get { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
		set { PlayerPrefs.SetInt(key, value ? 1 : 0); }
	}
}

/// <summary>
/// A string kept in PlayerPrefs under key.
/// </summary>
public class DefaultedPlayerPrefString {
	private readonly string key;
	private readonly string defaultValue;

	public DefaultedPlayerPrefString(string key, string defaultValue) {
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public string current {
		get { return PlayerPrefs.GetString(key, defaultValue); }
		set { PlayerPrefs.SetString(key, value); }
	}
}

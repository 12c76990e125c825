using UnityEngine;

/// <summary>
/// One analytics event with up to four parameters (all text).
/// </summary>
public class RawplotItem {
	public string name;
	public string stringParamOne;
	public string stringParamTwo;
	public string intParamOne;
	public string intParamTwo;

	public override string ToString() {
		return name + " [" + stringParamOne + ", " + stringParamTwo + ", " + intParamOne + ", " + intParamTwo + "]";
	}
}

/// <summary>
/// Analytics: the events that the game definition tracks are written to the log.
/// </summary>
public static class Rawplot {

	public static void Init() {
		Debug.Log("Rawplot: started, client " + GameSettings.instance.buildSettings.version);
	}

	public static void Track(RawplotItem item) {
		Debug.Log("Rawplot: " + item);
	}

	/// <summary>
	/// Tracks the event `name` with no parameters, if the game definition tracks it.
	/// </summary>
	public static void FindAndTrack(string name) {
		RawplotItem item = null;
		if (GameSettings.instance.definition.GetRawplotItem(ref item, name)) {
			Track(item);
		}
	}
}

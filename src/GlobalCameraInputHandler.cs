using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A camera input handler of the main game views. SetEnabled(false) stops every one of them at once
/// (overlay windows do so while they are shown); tags name the view for Find.
/// </summary>
public class GlobalCameraInputHandler : CameraInputHandler {
	private static bool globalEnabled = true;

	public string[] tags = new string[0];

	public static void SetEnabled(bool enabled) {
		globalEnabled = enabled;
	}

	public static bool isEnabled() {
		return globalEnabled;
	}

	public static GlobalCameraInputHandler Find(Predicate<GlobalCameraInputHandler> match) {
		return FindAll(match).Find(obj => true);
	}

	public static List<GlobalCameraInputHandler> FindAll(Predicate<GlobalCameraInputHandler> match) {
		List<GlobalCameraInputHandler> found = new List<GlobalCameraInputHandler>();
		foreach (CameraInputHandler handler in new List<CameraInputHandler>(handlers)) {
			GlobalCameraInputHandler global = handler as GlobalCameraInputHandler;
			if (global != null && match(global)) {
				found.Add(global);
			}
		}
		return found;
	}

	public bool HasTag(string tag) {
		return Array.IndexOf(tags, tag) >= 0;
	}

	protected override bool acceptsInput {
		get { return globalEnabled; }
	}
}

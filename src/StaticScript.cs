using UnityEngine;

/// <summary>
/// A script that lives across scenes: on Awake a root-level object moves under the "StaticScripts"
/// object, which is created on first use and kept through scene loads.
/// </summary>
public class StaticScript : MonoBehaviour {
	const string ROOT_NAME = "StaticScripts";

	protected virtual void Awake() {
		GameObject root = GameObject.Find(ROOT_NAME);
		if (root == null) {
			root = new GameObject(ROOT_NAME);
			DontDestroyOnLoad(root);
		}
		if (transform.parent == null && root != gameObject) {
			transform.parent = root.transform;
		}
	}
}

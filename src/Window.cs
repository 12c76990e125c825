using UnityEngine;

/// <summary>
/// A window is the root of a scene named after its class. It registers with its manager when it
/// starts and is destroyed, scene and all, by Close.
/// </summary>
public class Window : MonoBehaviour {

	public WindowManager myManager {
		get { return WindowManager.defaultManager; }
	}

	protected virtual void Start() {
		AddGUICamera();
		myManager.Started(this);
	}

	public void LoadWindow<T>(string window, WindowManager.onWindowLoadComplete<T> onLoaded) where T : Window {
		myManager.LoadWindow<T>(window, onLoaded);
	}

	public void Close() {
		myManager.Closed(this);
		Destroy(gameObject);
	}

	/// <summary>
	/// A window scene holds the camera that takes its input, a child named "GUICamera"; a scene built
	/// without one gets it here. GameWindow and the views shown in it sit under the overlay windows,
	/// which switch global input off, so theirs is a GlobalCameraInputHandler tagged with the window's
	/// name; the world views (planet, galaxy, battle) are also tagged "World". Overlays get a plain one.
	/// </summary>
	void AddGUICamera() {
		if (transform.FindChild("GUICamera") != null) {
			return;
		}
		GameObject camera = new GameObject("GUICamera");
		camera.transform.parent = transform;
		bool world = this is PlanetWindow || this is GalaxyWindow || this is BattleWindow;
		if (world || this is GameWindow || this is BaseWindow) {
			GlobalCameraInputHandler handler = camera.AddComponent<GlobalCameraInputHandler>();
			handler.tags = world ? new string[] { "World", GetType().Name } : new string[] { GetType().Name };
			handler.layerMask = world ? "Default" : "GUI";
		} else {
			camera.AddComponent<CameraInputHandler>();
		}
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads window scenes and keeps the list of open windows. A load hands the window to its callback
/// once the window has started; isLoading is true while any load is waiting for that.
/// </summary>
public class WindowManager : StaticScript {
	public delegate void onWindowLoadComplete<T>(T window);

	class PendingLoad {
		public Type type;
		public Action<Window> onLoaded;
	}

	static WindowManager manager;

	private List<Window> open = new List<Window>();
	private List<Window> started = new List<Window>();
	private List<PendingLoad> loads = new List<PendingLoad>();

	public static WindowManager defaultManager {
		get {
			if (manager == null) {
				manager = new GameObject("WindowManager").AddComponent<WindowManager>();
			}
			return manager;
		}
	}

	public bool isLoading {
		get { return loads.Count > 0; }
	}

	// Open windows, oldest first; a closed one stays until it is destroyed at the end of the frame.
	public List<Window> windows {
		get {
			open.RemoveAll(obj => obj == null);
			return open;
		}
	}

	public T getWindowOfType<T>() where T : Window {
		return windows.Find(obj => obj is T) as T;
	}

	// Loads the window's scene on top of the current ones.
	public void LoadWindow<T>(string window, onWindowLoadComplete<T> onLoaded) where T : Window {
		Expect<T>(onLoaded);
		Application.LoadLevelAdditive(window);
	}

	// Replaces the current scene (and every window) with the window's scene.
	public void HardLoadWindow<T>(string window, onWindowLoadComplete<T> onLoaded) where T : Window {
		loads.Clear();
		started.Clear();
		Expect<T>(onLoaded);
		Application.LoadLevel(window);
	}

	void Expect<T>(onWindowLoadComplete<T> onLoaded) where T : Window {
		loads.Add(new PendingLoad {
			type = typeof(T),
			onLoaded = window => {
				if (onLoaded != null) {
					onLoaded((T)window);
				}
			}
		});
	}

	// Called from Window.Start.
	internal void Started(Window window) {
		if (!open.Contains(window)) {
			open.Add(window);
		}
		started.Add(window);
	}

	internal void Closed(Window window) {
		started.Remove(window);
	}

	// Windows whose Start has run this frame answer the loads waiting for their type, in order.
	void Update() {
		while (true) {
			PendingLoad load = null;
			Window window = null;
			foreach (PendingLoad item in loads) {
				window = started.Find(obj => obj != null && item.type.IsInstanceOfType(obj));
				if (window != null) {
					load = item;
					break;
				}
			}
			if (load == null) {
				break;
			}
			loads.Remove(load);
			started.Remove(window);
			load.onLoaded(window);
		}
		started.Clear();
	}
}

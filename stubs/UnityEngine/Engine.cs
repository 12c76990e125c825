// Stands in for the Unity player loop: object registry, component life cycle, messages, coroutines, scenes,
// placeholders for scene and prefab data that does not exist here, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	internal static partial class Engine {
		internal class Routine {
			internal MonoBehaviour owner;
			internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
			internal object wait;
			internal int frame;
			internal float until;
			internal bool done, atEnd;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Routine> routines = new List<Routine>();
		static List<Object> destroyQueue = new List<Object>();
		static List<KeyValuePair<string, bool>> levelQueue = new List<KeyValuePair<string, bool>>();
		static List<Component> pendingAwake = new List<Component>();
		static int suspend;
		static int fillDepth = -1;
		internal static bool makingAsset;
		internal static bool inEndOfFrame;
		const int FillLevels = 3;

		internal static void Reset () {
			// A script torn down here may make an object (OnDisable reaching for a manager); it goes too,
			// or a static would keep it alive, outside the frame loop, into the next run.
			for (int i = 0; i < 3 && objects.Any(go => go.tr.parentTr == null); i++) {
				foreach (GameObject go in objects.ToArray()) if (go.tr.parentTr == null) QueueDestroy(go);
				ProcessDestroyQueue();
			}
			objects.Clear(); behaviours.Clear(); routines.Clear(); destroyQueue.Clear(); levelQueue.Clear(); pendingAwake.Clear();
			assets.Clear();
			suspend = 0; fillDepth = -1;
		}

		internal static void Register (GameObject go) { if (!go.isAsset) objects.Add(go); }

		// ---- messages ----
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static MethodInfo Method (Type type, string name, int argc) {
			(Type, string, int) key = (type, name, argc);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
			methods[key] = m;
			return m;
		}
		internal static void Send (MonoBehaviour mb, string name, params object[] args) {
			MethodInfo m = Method(mb.GetType(), name, args.Length);
			if (m == null) return;
			try {
				object r = m.Invoke(mb, args);
				if (r is IEnumerator && (name == "Start" || name == "Awake")) StartCoroutine(mb, (IEnumerator)r);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}
		internal static void Broadcast (string name, params object[] args) {
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed && mb.awoken) Send(mb, name, args);
		}

		// ---- components and activity ----
		static Type Concrete (Type t) {
			if (t == typeof(Collider)) return typeof(BoxCollider);
			if (t == typeof(Renderer)) return typeof(MeshRenderer);
			if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
			return t;
		}

		internal static Component AddComponent (GameObject go, Type type) {
			if (type == typeof(Transform)) return go.tr;
			Type t = Concrete(type);
			if (t == null) { Debug.LogError("AddComponent: cannot add " + type.Name + " (abstract or not a component)"); return null; }
			suspend++;
			Component c;
			try {
				foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
					if (rc.m_Type0 != null && go.Find(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
				c = Create(go, t);
				if (fillDepth >= 0) Fill(c, go, fillDepth);
			} finally {
				suspend--;
			}
			Flush();
			return c;
		}

		static Component Create (GameObject go, Type t) {
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = go;
			go.comps.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				behaviours.Add(mb);
				pendingAwake.Add(mb);
			}
			return c;
		}

		static void Flush () {
			if (suspend > 0) return;
			while (pendingAwake.Count > 0) {
				MonoBehaviour mb = (MonoBehaviour)pendingAwake[0];
				pendingAwake.RemoveAt(0);
				if (!mb.destroyed && !mb.awoken && mb.go.activeInHierarchy) Wake(mb);
			}
		}

		static void Wake (MonoBehaviour mb) {
			mb.awoken = true;
			Send(mb, "Awake");
			if (mb.enabledFlag && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, "OnEnable");
		}

		static void Walk (GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach (Transform t in go.tr.children) Walk(t.go, list);
		}

		// Runs a change to activity or parenting, then sends Awake/OnEnable/OnDisable to what changed.
		internal static void ChangeActivity (GameObject go, Action change) {
			List<GameObject> tree = new List<GameObject>();
			Walk(go, tree);
			bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < tree.Count; i++) {
				GameObject g = tree[i];
				bool now = g.activeInHierarchy;
				if (now == before[i] || g.destroyed) continue;
				foreach (Component c in g.comps.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (now) {
						if (suspend > 0) { if (!pendingAwake.Contains(mb)) pendingAwake.Add(mb); continue; }
						if (!mb.awoken) Wake(mb);
						else if (mb.enabledFlag) Send(mb, "OnEnable");
					} else if (mb.awoken) {
						StopCoroutines(mb);
						if (mb.enabledFlag) Send(mb, "OnDisable");
					}
				}
			}
		}

		// ---- destruction ----
		internal static void QueueDestroy (Object o) {
			if ((object)o == null || o.destroyed || destroyQueue.Contains(o)) return;
			destroyQueue.Add(o);
		}

		// What goes away together is all disabled (OnDisable) before any of it is destroyed, as in Unity.
		internal static void ProcessDestroyQueue () {
			while (destroyQueue.Count > 0) {
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (GameObject go in batch.OfType<GameObject>()) if (go.activeInHierarchy) ChangeActivity(go, () => go.activeFlag = false);
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		internal static void DestroyNow (Object o) {
			if ((object)o == null || o.destroyed) return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null) {
				if (go.activeInHierarchy) ChangeActivity(go, () => go.activeFlag = false);
				List<GameObject> tree = new List<GameObject>();
				Walk(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.comps.ToArray()) Kill(c);
				foreach (GameObject g in tree) { g.destroyed = true; objects.Remove(g); }
				if (go.tr.parentTr != null) go.tr.parentTr.children.Remove(go.tr);
			} else if (comp is Transform) {
				Debug.LogError("Destroying the transform component is not allowed.");
			} else if (comp != null) {
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && mb.awoken && mb.enabledFlag && mb.go.activeInHierarchy) Send(mb, "OnDisable");
				Kill(comp);
				comp.go.comps.Remove(comp);
			} else {
				o.destroyed = true;
			}
		}

		static void Kill (Component c) {
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				StopCoroutines(mb);
				if (mb.awoken) Send(mb, "OnDestroy");
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		// ---- finding ----
		internal static IEnumerable<GameObject> Roots () { return objects.Where(g => g.tr.parentTr == null && !g.destroyed).ToArray(); }

		internal static GameObject FindActive (string name) {
			if (name.Contains("/")) {
				string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject root in Roots()) {
					if (root.name != parts[0]) continue;
					Transform t = parts.Length > 1 ? root.tr.Find(parts[1]) : root.tr;
					if (t != null && t.go.activeInHierarchy) return t.go;
				}
				return null;
			}
			foreach (GameObject go in objects) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		// Names separated by '/'; a part "@text" is an active child that shows that text in a TextMesh of its
		// own or below (list rows and menu tabs are copies of one template, alike by name), a part "*" any
		// child; the first that leads to the rest of the path is taken.
		internal static GameObject FindPath (string path) {
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject root in Roots()) {
				if (root.name != parts[0]) continue;
				Transform t = Follow(root.tr, parts, 1);
				if (t != null) return t.go;
			}
			return null;
		}

		static Transform Follow (Transform t, string[] parts, int i) {
			if (i == parts.Length) return t;
			string part = parts[i];
			foreach (Transform c in t.children.ToArray()) {
				bool match = part == "*" || (part.StartsWith("@") ? c.go.activeInHierarchy
					&& c.go.GetComponentsInChildren<TextMesh>().Any(m => m.text != null && m.text.Contains(part.Substring(1))) : c.go.name == part);
				Transform found = match ? Follow(c, parts, i + 1) : null;
				if (found != null) return found;
			}
			return null;
		}

		internal static Object[] FindObjectsOfType (Type type) {
			List<Object> list = new List<Object>();
			foreach (GameObject go in objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.comps) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			}
			// An array of the asked type, as Unity's, so scripts may cast it (as BuildingSelector[]).
			Object[] found = (Object[])Array.CreateInstance(type, list.Count);
			list.CopyTo(found);
			return found;
		}

		// ---- frame loop ----
		internal static void Frame (float dt) {
			// Only Start, Update and LateUpdate are sent, then coroutines, destruction and queued
			// levels run; unlike Unity's loop, no FixedUpdate, OnGUI or physics step runs, and
			// each frame advances time by exactly dt.
			Time.deltaTime = dt;
			Time.time += dt;
			// Unity's realtimeSinceStartup follows wall-clock time; here it moves with game time
			// by dt each frame, like Time.time, so a script measuring real time sees game time.
			Time.realtimeSinceStartup += dt;
			Time.frameCount++;
			MonoBehaviour[] all = behaviours.ToArray();
			foreach (MonoBehaviour mb in all) {
				if (mb.destroyed || mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				Send(mb, "Start");
			}
			foreach (MonoBehaviour mb in all) if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "Update");
			RunRoutines(false);
			foreach (MonoBehaviour mb in all) if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
			inEndOfFrame = true;
			RunRoutines(true);
			inEndOfFrame = false;
			ProcessDestroyQueue();
			while (levelQueue.Count > 0) {
				KeyValuePair<string, bool> level = levelQueue[0];
				levelQueue.RemoveAt(0);
				LoadLevel(level.Key, level.Value);
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator e) {
			if (e == null) return null;
			if (!owner.go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Routine r = new Routine { owner = owner };
			r.stack.Push(e);
			routines.Add(r);
			Step(r);
			return new Coroutine { routine = r };
		}

		internal static void StopCoroutines (MonoBehaviour owner) {
			foreach (Routine r in routines) if (r.owner == (object)owner) r.done = true;
		}

		static void Step (Routine r) {
			while (!r.done) {
				IEnumerator top = r.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					r.done = true;
					return;
				}
				if (!more) {
					r.stack.Pop();
					if (r.stack.Count == 0) r.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { r.stack.Push((IEnumerator)y); continue; }
				r.wait = y;
				r.frame = Time.frameCount;
				r.atEnd = inEndOfFrame;
				if (y is WaitForSeconds) r.until = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static bool Ready (Routine r, bool endOfFrame) {
			object w = r.wait;
			if (w is WaitForEndOfFrame) return endOfFrame && (r.frame < Time.frameCount || !r.atEnd);
			if (endOfFrame || r.frame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time + 1e-4f >= r.until;
			if (w is WWW) return ((WWW)w).WaitDone();
			if (w is Coroutine) return ((Coroutine)w).routine.done;
			return true;
		}

		static void RunRoutines (bool endOfFrame) {
			foreach (Routine r in routines.ToArray()) {
				if (r.done) continue;
				if (r.owner.destroyed || !r.owner.go.activeInHierarchy) { r.done = true; continue; }
				if (Ready(r, endOfFrame)) Step(r);
			}
			routines.RemoveAll(r => r.done);
		}

		// ---- scenes and placeholders ----

		static Type ScriptType (string name) {
			return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.FirstOrDefault(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
		}

		// Application.LoadLevel(Additive): as in Unity, the level is loaded at the end of the frame.
		internal static void QueueLevel (string name, bool additive) { levelQueue.Add(new KeyValuePair<string, bool>(name, additive)); }

		internal static void LoadLevel (string name, bool additive) {
			// Unity loads a scene listed in the build settings; here the level name must match a
			// non-abstract MonoBehaviour type, which is added to a new placeholder root named
			// after the level, with its references filled in. With no such type, Unity's error is
			// logged and nothing is unloaded.
			Type type = ScriptType(name);
			if (type == null) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive) {
				foreach (GameObject root in Roots()) if (!root.keepOnLoad) QueueDestroy(root);
				ProcessDestroyQueue();
			}
			GameObject go = new GameObject(name);
			go.placeholder = true;
			AddSceneObjects(go, name);
			AddFilled(go, type, FillLevels);
		}

		// set, if given, runs before the component's Awake, as a scene's values are in place by then.
		static Component AddFilled (GameObject go, Type type, int depth, Action<Component> set = null) {
			int saved = fillDepth;
			Component c;
			suspend++;
			fillDepth = depth;
			try {
				c = AddComponent(go, type);
				if (set != null) set(c);
			} finally {
				fillDepth = saved;
				suspend--;
			}
			Flush();
			return c;
		}

		internal static Component AddPlaceholder (GameObject go, Type type) {
			if (Concrete(type) == null) return null;
			// The project's tweens are only added at run time, never part of scene or prefab data, so a
			// placeholder makes none up: scripts ask GetComponent<…Tween>() to see whether one is running.
			for (Type t = type; t != null; t = t.BaseType) if (t.Name == "DTween") return null;
			return AddFilled(go, type, FillLevels);
		}

		internal static GameObject Child (GameObject parent, string name) {
			bool asset = makingAsset;
			makingAsset = parent.isAsset;
			GameObject go = new GameObject(name);
			makingAsset = asset;
			go.placeholder = true;
			go.tr.parentTr = parent.tr;
			parent.tr.children.Add(go.tr);
			return go;
		}

		internal static bool Serialized (FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return f.IsPublic || f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField");
		}

		static bool IsWindow (Type t) {
			for (; t != null; t = t.BaseType) if (t.Name == "Window") return true;
			return false;
		}

		static bool IsView (Type t) {
			for (; t != null; t = t.BaseType) if (t.Name == "SubWindow") return true;
			return false;
		}

		// A scene is saved with the views its window switches between (its SubWindows) hidden; the window shows one.
		static GameObject Hidden (GameObject go, bool hidden) {
			if (hidden) go.SetActive(false);
			return go;
		}

		static bool IsList (Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static bool IsPlainSerializable (Type t) {
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static IEnumerable<FieldInfo> Fields (Type type) {
			for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) yield return f;
		}

		// An object of the field's name that AddSceneObjects already made, holding a component of the field's type.
		static Component Held (GameObject host, string name, Type type) {
			Transform held = host.tr.children.Find(t => t.go.name == name);
			return held == null ? null : held.go.Find(type);
		}

		// Fills what a scene or prefab would have set: blank children for component and GameObject references,
		// empty strings, arrays and lists, instances of serializable plain classes.
		// A reference to a type the component itself requires points at the one on its own object, as in a prefab.
		static void Fill (object obj, GameObject host, int depth) {
			Type[] required = obj.GetType().GetCustomAttributes(typeof(RequireComponent), true).Select(a => ((RequireComponent)a).m_Type0).ToArray();
			foreach (FieldInfo f in Fields(obj.GetType())) {
				Type ft = f.FieldType;
				object v = f.GetValue(obj);
				// In Unity an unassigned reference in a scene stays null; here empty references
				// down to the fill depth get placeholder children or components, so scripts can
				// find an object where Unity would give null. Fields typed as a Window are left
				// null.
				if (typeof(Object).IsAssignableFrom(ft)) {
					if ((Object)v != null || IsWindow(ft)) continue;
					Component own = obj is Component && required.Any(t => ft.IsAssignableFrom(t)) ? host.Find(ft) : null;
					if (own != null) f.SetValue(obj, own);
					else if (depth <= 0) continue;
					else if (ft == typeof(GameObject)) {
						f.SetValue(obj, Child(host, f.Name));
						// A scene's loading indicators start hidden; the scripts show one while a request is out.
						if (f.Name.EndsWith("oader")) ((GameObject)f.GetValue(obj)).SetActive(false);
					}
					else if (ft == typeof(Transform)) f.SetValue(obj, Child(host, f.Name).tr);
					else if (Concrete(ft) != null) {
						f.SetValue(obj, Held(host, f.Name, ft) ?? AddFilled(Hidden(Child(host, f.Name), IsWindow(obj.GetType()) && IsView(ft)), Concrete(ft), depth - 1));
						// A scene's minus buttons (IncrementalButton) count down.
						if (f.Name == "deincrementButton") ft.GetField("deincrement").SetValue(f.GetValue(obj), true);
					}
				} else if (v == null) {
					if (ft == typeof(string)) f.SetValue(obj, "");
					else if (ft.IsArray) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
					else if (IsList(ft)) f.SetValue(obj, Activator.CreateInstance(ft));
					else if (depth > 0 && IsPlainSerializable(ft)) {
						object o = Activator.CreateInstance(ft, true);
						Fill(o, host, depth - 1);
						f.SetValue(obj, o);
					}
				}
			}
		}

		// ---- Resources ----
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		internal static Object LoadAsset (string path, Type type) {
			string key = type.FullName + ":" + path;
			Object o;
			if (assets.TryGetValue(key, out o)) return o;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			// Unity's Resources.Load gives null for a path with no asset; here any path yields a
			// placeholder, cached by type and path, so repeated loads return the same object.
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				makingAsset = true;
				GameObject go = new GameObject(name);
				makingAsset = false;
				go.placeholder = true;
				o = go;
				// The help prefabs (Resources/Help/<Window>Help) hold a HelpView with its close button.
				if (path.StartsWith("Help/") && ScriptType("HelpView") != null) AddFilled(go, ScriptType("HelpView"), FillLevels);
				// The ship prefabs (Resources/Ships/<Type>) hold their model: a renderer tinted by a ShipColor.
				if (path.StartsWith("Ships/") && ScriptType("ShipColor") != null) {
					GameObject model = Child(go, "model");
					AddFilled(model, typeof(MeshRenderer), 0);
					AddFilled(model, ScriptType("ShipColor"), FillLevels);
				}
				if (typeof(Component).IsAssignableFrom(type)) o = go.GetComponent(type);
			} else if (!type.IsAbstract && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
				o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
			}
			assets[key] = o;
			return o;
		}

		// ---- Instantiate ----
		internal static Object Instantiate (Object original, Vector3? position, Quaternion? rotation) {
			if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
			if (src == null) return original.ShallowCopy();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy;
			suspend++;
			try {
				copy = Clone(src, null, map);
				copy.name = src.name + "(Clone)";
				if (position.HasValue) copy.tr.position = position.Value;
				if (rotation.HasValue) copy.tr.rotation = rotation.Value;
				foreach (KeyValuePair<Object, Object> pair in map.ToArray())
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			} finally {
				suspend--;
			}
			Flush();
			return map[original];
		}

		static GameObject Clone (GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name);
			go.activeFlag = src.activeFlag;
			go.layer = src.layer;
			go.tag = src.tag;
			go.placeholder = src.placeholder;
			map[src] = go;
			map[src.tr] = go.tr;
			go.tr.localPosition = src.tr.localPosition;
			go.tr.localRotation = src.tr.localRotation;
			go.tr.localScale = src.tr.localScale;
			if (parent != null) { go.tr.parentTr = parent; parent.children.Add(go.tr); }
			foreach (Component c in src.comps.ToArray()) {
				if (c is Transform || c.destroyed) continue;
				Component n = Create(go, c.GetType());
				if (c is Behaviour) ((Behaviour)n).enabledFlag = ((Behaviour)c).enabledFlag;
				map[c] = n;
			}
			foreach (Transform t in src.tr.children.ToArray()) Clone(t.go, go.tr, map);
			return go;
		}

		static void CopyFields (object src, object dst, Dictionary<Object, Object> map) {
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsLiteral || (!engine && !Serialized(f))) continue;
					object v;
					if (Copy(f.GetValue(src), f.FieldType, map, out v)) f.SetValue(dst, v);
				}
			}
		}

		static bool Copy (object v, Type type, Dictionary<Object, Object> map, out object result) {
			result = v;
			if (v == null) return true;
			if (v is Object) { Object o; if (map.TryGetValue((Object)v, out o)) result = o; return true; }
			Type t = v.GetType();
			if (t.IsValueType || t == typeof(string)) return true;
			if (t.IsArray) {
				Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; Copy(a.GetValue(i), t.GetElementType(), map, out e); b.SetValue(e, i); }
				result = b;
				return true;
			}
			if (IsList(t)) {
				IList a = (IList)v, b = (IList)Activator.CreateInstance(t);
				foreach (object x in a) { object e; Copy(x, t.GetGenericArguments()[0], map, out e); b.Add(e); }
				result = b;
				return true;
			}
			if (IsPlainSerializable(t)) {
				object n = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in Fields(t)) { object e; if (Copy(f.GetValue(v), f.FieldType, map, out e)) f.SetValue(n, e); }
				result = n;
				return true;
			}
			return false;
		}
	}
}

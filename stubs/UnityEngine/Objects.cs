// Stands in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objName = "";

		public string name {
			get { Component c = this as Component; return c != null && (object)c.go != null ? c.go.name : objName; }
			set { Component c = this as Component; if (c != null && (object)c.go != null) c.go.name = value; else objName = value; }
		}

		static bool IsNull (Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool (Object o) { return !IsNull(o); }
		public static bool operator == (Object a, Object b) {
			if ((object)a == null && (object)b == null) return true;
			if ((object)a == null) return b.destroyed;
			if ((object)b == null) return a.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode () { return base.GetHashCode(); }
		public override string ToString () { return name + " (" + GetType().FullName + ")"; }

		internal Object ShallowCopy () { Object o = (Object)MemberwiseClone(); o.destroyed = false; return o; }

		public static void Destroy (Object obj) { Engine.QueueDestroy(obj); }
		/// <summary>
		/// In this stub a child object, or a component on one, makes its root survive scene loads,
		/// while Unity warns and does nothing unless the object is a root.
		/// </summary>
		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}
		public static Object[] FindObjectsOfType (Type type) { return Engine.FindObjectsOfType(type); }
		public static T Instantiate<T> (T original) where T : Object { return (T)Engine.Instantiate(original, null, null); }
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }
	}

	public class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal bool activeFlag = true, placeholder, isAsset, keepOnLoad;
		internal Transform tr;
		public int layer;
		internal string tag = "Untagged";

		public GameObject () : this("New Game Object") { }
		public GameObject (string name) {
			this.name = name;
			isAsset = Engine.makingAsset;
			tr = new Transform();
			tr.go = this;
			comps.Add(tr);
			Engine.Register(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy {
			get { return activeFlag && !destroyed && (tr.parentTr == null ? !isAsset : tr.parentTr.go.activeInHierarchy); }
		}
		public void SetActive (bool value) {
			if (value == activeFlag) return;
			Engine.ChangeActivity(this, () => activeFlag = value);
		}

		public T AddComponent<T> () where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }

		internal Component Find (Type type) {
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		internal Component GetComponent (Type type) {
			Component c = Find(type);
			if (c == null && placeholder) c = Engine.AddPlaceholder(this, type);
			return c;
		}
		public T GetComponent<T> () { return (T)(object)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T> () {
			T[] all = GetComponentsInChildren<T>(false);
			// An active placeholder below a root (a scene's part, a prefab copy) has its parts in data that does not exist: it answers as GetComponent does.
			if (all.Length == 0 && placeholder && tr.parentTr != null && activeInHierarchy) return GetComponent<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T> () { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T> (bool includeInactive) {
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T> (GameObject go, bool includeInactive, List<T> list) {
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.comps) if (c is T) list.Add((T)(object)c);
			foreach (Transform t in go.tr.children.ToArray()) Collect(t.go, includeInactive, list);
		}
		internal T GetComponentInParent<T> () {
			for (Transform t = tr; t != null; t = t.parentTr)
				foreach (Component c in t.go.comps) if (c is T && t.go.activeInHierarchy) return (T)(object)c;
			return default(T);
		}

		public static GameObject Find (string name) { return Engine.FindActive(name); }
		/// <summary>
		/// In this stub any tag, defined or not, is accepted and gives null when no active object
		/// carries it, unlike Unity, which throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) {
			foreach (GameObject go in Engine.objects) if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go != null ? go.tr : null; } }
		public T GetComponent<T> () { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T> () { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T> () { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T> (bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T> () { return go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component {
		internal bool enabledFlag = true;
		public bool enabled {
			get { return enabledFlag; }
			set {
				if (value == enabledFlag) return;
				enabledFlag = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && !destroyed && go.activeInHierarchy) Engine.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
		internal bool isActiveAndEnabled { get { return enabledFlag && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class Transform : Component {
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos, localScl = Vector3.one;
		Quaternion localRot = Quaternion.identity;

		internal Transform () { }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 lossyScale { get { return parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl); } }

		public Vector3 position {
			get { return parentTr == null ? localPos : parentTr.TransformPoint(localPos); }
			set { localPos = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentTr == null ? localRot : parentTr.rotation * localRot; }
			set { localRot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		internal Vector3 TransformPoint (Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint (Vector3 p) {
			Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
		}

		public Transform parent {
			get { return parentTr; }
			set { SetParent(value, true); }
		}
		void SetParent (Transform value, bool worldPositionStays) {
			if (value == parentTr) return;
			for (Transform t = value; t != null; t = t.parentTr) if (t == this) return;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			Engine.ChangeActivity(go, () => {
				if (parentTr != null) parentTr.children.Remove(this);
				parentTr = value;
				if (value != null) value.children.Add(this);
			});
			if (!worldPositionStays) return;
			position = p;
			rotation = r;
			Vector3 ps = parentTr == null ? Vector3.one : parentTr.lossyScale;
			localScl = new Vector3(ps.x != 0 ? s.x / ps.x : s.x, ps.y != 0 ? s.y / ps.y : s.y, ps.z != 0 ? s.z / ps.z : s.z);
		}
		public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }

		internal Transform Find (string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children) if (c.go.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild (string name) {
			Transform t = Find(name);
			// A placeholder part below a root (a scene's part, a prefab copy) has its children in data that does not exist: a named one is made blank.
			if (t == null && go.placeholder && parentTr != null && name.IndexOf('/') < 0) t = Engine.Child(go, name).tr;
			return t;
		}

		public void Translate (Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate (Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.World ? translation : rotation * translation;
		}
		public void Rotate (float xAngle, float yAngle, float zAngle) { localRot = localRot * Quaternion.Euler(xAngle, yAngle, zAngle); }
		public void RotateAround (Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle, axis) * rotation; }
		public void LookAt (Transform target) { LookAt(target.position); }
		public void LookAt (Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d);
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { internal Engine.Routine routine; }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent (Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute {
		public ContextMenu (string itemName) { }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.Assertions {
	// A namespace exists for "using" only if some type is declared in it.
	internal static class Placeholder { }
}

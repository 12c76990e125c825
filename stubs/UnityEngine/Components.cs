// Stands in for Unity's built-in components and assets (camera, colliders, renderers, text, sound, animation, materials,
// textures, asset bundles): plain fields with no rendering, sound or physics behind them.
using System.Collections.Generic;

namespace UnityEngine {
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour {
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public float orthographicSize = 5f;
		public float fov = 60f;
		internal float nearClipPlane = 0.3f;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main {
			get {
				Camera first = null;
				// Unlike Unity, which gives null when no enabled camera carries the MainCamera
				// tag, this stub falls back to the first enabled camera it finds.
				foreach (Camera c in allCameras) {
					if (c.gameObject.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}
		public static Camera[] allCameras {
			get {
				List<Camera> list = new List<Camera>();
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera))) if (((Camera)o).enabled) list.Add((Camera)o);
				return list.ToArray();
			}
		}

		float HalfHeight (float distance) { return distance * Mathf.Sin(fov * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fov * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint (Vector3 position) {
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(v.z);
			if (h == 0) h = 1e-5f;
			return new Vector3(0.5f + v.x / (2 * h * aspect), 0.5f + v.y / (2 * h), v.z);
		}
		public Vector3 ViewportToWorldPoint (Vector3 position) {
			float h = HalfHeight(position.z);
			Vector3 v = new Vector3((position.x - 0.5f) * 2 * h * aspect, (position.y - 0.5f) * 2 * h, position.z);
			return transform.position + transform.rotation * v;
		}
		public Ray ScreenPointToRay (Vector3 position) {
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, nearClipPlane));
			return new Ray(transform.position, near - transform.position);
		}
	}

	public class Collider : Component {
		public bool isTrigger;
		internal bool enabled = true;
		/// <summary>
		/// Gives the object's position whatever point is asked for, where Unity gives the nearest
		/// point on the collider's bounding box.
		/// </summary>
		public Vector3 ClosestPointOnBounds (Vector3 position) { return transform.position; }
		public bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance) {
			return Physics.Hit(ray, out hitInfo) && hitInfo.collider == this;
		}
	}
	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one, center;
	}
	public class MeshCollider : Collider { }
	public class Rigidbody : Component {
		public bool isKinematic;
	}

	public class Renderer : Component {
		public bool enabled = true;
		Material mat;
		Material[] mats;
		public Material material {
			get { if (mat == null) mat = mats != null && mats.Length > 0 ? mats[0] : new Material(); return mat; }
		}
		public Material[] materials {
			get { return mats ?? new Material[] { material }; }
			set { mats = value; mat = value != null && value.Length > 0 ? value[0] : null; }
		}
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { }

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
	}

	public class Light : Behaviour { }
	public class Animation : Behaviour {
		public void Play () { }
		public void Stop () { }
	}

	public class AudioClip : Object {
		internal AudioClip () { }
	}
	public class AudioSource : Behaviour {
		public void Play () { }
		public void Pause () { }
		public static void PlayClipAtPoint (AudioClip clip, Vector3 position) { }
	}
	public class AudioListener : Behaviour {
		public static float volume = 1f;
	}

	public class Material : Object {
		public Texture mainTexture;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		internal Material () { }
		public void SetColor (string propertyName, Color value) { values[propertyName] = value; }
		public void SetFloat (string propertyName, float value) { values[propertyName] = value; }
	}

	public class Texture : Object {
		internal int w = 1, h = 1;
		internal Texture () { }
		public int width { get { return w; } }
		public int height { get { return h; } }
	}
	public class Texture2D : Texture {
		internal Texture2D () { }
		/// <summary>
		/// Every pixel reads as white in this stub, where Unity returns the texture's stored
		/// colour.
		/// </summary>
		public Color GetPixel (int x, int y) { return Color.white; }
	}

	public class AssetBundle : Object {
		internal AssetBundle () { }
		/// <summary>
		/// Reports no asset and loads null for any name, as if every bundle were empty.
		/// </summary>
		public bool Contains (string name) { return false; }
		public Object LoadAsset (string name, System.Type type) { return null; }
	}

	public static class Gizmos {
		public static Color color;
		public static void DrawWireSphere (Vector3 center, float radius) { }
	}
}

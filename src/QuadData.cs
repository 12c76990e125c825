using UnityEngine;

/// <summary>
/// One corner of a sprite quad, in the sprite's local space.
/// </summary>
public class QuadVertex {
	public Vector3 pos;
	public Color color = Color.white;
}

/// <summary>
/// The quad a GeekSprite last built. Sprite rows run top-down, so the top corners have the lower y.
/// </summary>
public class QuadData {
	public QuadVertex topLeft = new QuadVertex();
	public QuadVertex topRight = new QuadVertex();
	public QuadVertex bottomLeft = new QuadVertex();
	public QuadVertex bottomRight = new QuadVertex();
	public float meshWidth;

	// A quad of the given size centred on the origin.
	public QuadData(float width, float height) {
		meshWidth = width;
		topLeft.pos = new Vector3(-width * 0.5f, -height * 0.5f, 0f);
		topRight.pos = new Vector3(width * 0.5f, -height * 0.5f, 0f);
		bottomLeft.pos = new Vector3(-width * 0.5f, height * 0.5f, 0f);
		bottomRight.pos = new Vector3(width * 0.5f, height * 0.5f, 0f);
	}

	public static bool Bounds(Transform root, out Vector3 size, out Vector3 center) {
		return Bounds(root, out size, out center, 0f);
	}

	/// <summary>
	/// World-space size and centre of the renderers under root (root included), the size grown by
	/// padding on each side in x and y. False, with a zero size at root's position, when there are none.
	/// </summary>
	public static bool Bounds(Transform root, out Vector3 size, out Vector3 center, float padding) {
		Renderer[] renderers = root.GetComponentsInChildren<Renderer>();
		size = Vector3.zero;
		center = root.position;
		if (renderers.Length == 0) {
			return false;
		}
		Vector3 min = Vector3.zero, max = Vector3.zero;
		for (int i = 0; i < renderers.Length; i++) {
			Bounds b = renderers[i].bounds;
			Vector3 low = b.center - b.size * 0.5f, high = b.center + b.size * 0.5f;
			min = i == 0 ? low : new Vector3(Mathf.Min(min.x, low.x), Mathf.Min(min.y, low.y), Mathf.Min(min.z, low.z));
			max = i == 0 ? high : new Vector3(Mathf.Max(max.x, high.x), Mathf.Max(max.y, high.y), Mathf.Max(max.z, high.z));
		}
		size = max - min + new Vector3(padding * 2f, padding * 2f, 0f);
		center = (min + max) * 0.5f;
		return true;
	}
}

using UnityEngine;

public static class TransformExtensions {

	/// <summary>
	/// World bounds of every renderer under the transform; zero size at its position when there
	/// are none.
	/// </summary>
	public static Bounds GetBounds(this Transform transform) {
		Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
		if (renderers.Length == 0) {
			return new Bounds(transform.position, Vector3.zero);
		}
		Vector3 min = renderers[0].bounds.min;
		Vector3 max = renderers[0].bounds.max;
		foreach (Renderer renderer in renderers) {
			Vector3 rMin = renderer.bounds.min;
			Vector3 rMax = renderer.bounds.max;
			min = new Vector3(Mathf.Min(min.x, rMin.x), Mathf.Min(min.y, rMin.y), Mathf.Min(min.z, rMin.z));
			max = new Vector3(Mathf.Max(max.x, rMax.x), Mathf.Max(max.y, rMax.y), Mathf.Max(max.z, rMax.z));
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	/// <summary>
	/// The x offset that puts the centre of the rendered content on the transform's position.
	/// </summary>
	public static Vector3 CenterX(this Transform transform) {
		return new Vector3(transform.position.x - transform.GetBounds().center.x, 0f, 0f);
	}
}

using UnityEngine;

/// <summary>
/// A system on the galaxy map, at galaxy position x, y.
/// </summary>
public class GalaxyLabel : MonoBehaviour {
	public int x;
	public int y;
	public TextMesh text;
}

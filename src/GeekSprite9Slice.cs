using UnityEngine;

/// <summary>
/// A nine-slice frame: its sprite is stretched to a size in world units while the corners keep
/// their size; Rescale applies the size.
/// </summary>
public class GeekSprite9Slice : MonoBehaviour {
	public GeekSprite sprite;
	public float worldSizeX = 1f;
	public float worldSizeY = 1f;

	public void Rescale() {
		sprite.SetWorldSize(worldSizeX, worldSizeY);
	}
}

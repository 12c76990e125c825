using UnityEngine;

/// <summary>
/// Sizes the GeekSprite on this object to a size in world units; Rescale applies it.
/// </summary>
[RequireComponent(typeof(GeekSprite))]
public class GeekSpriteWorldSizing : MonoBehaviour {
	public float worldSizeX = 1f;
	public float worldSizeY = 1f;

	void Awake() {
		Rescale();
	}

	public void Rescale() {
		GetComponent<GeekSprite>().SetWorldSize(worldSizeX, worldSizeY);
	}
}

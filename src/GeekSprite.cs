using UnityEngine;

/// <summary>
/// How a GeekSprite is drawn: an overall tint, the four corner colours (top left, top right,
/// bottom left, bottom right), the part of the sprite shown (crop, 0..1) and its scale.
/// </summary>
[System.Serializable]
public class GeekSpriteConfig {
	public Color color = Color.white;
	public Color[] colors = { Color.white, Color.white, Color.white, Color.white };
	public Rect crop = new Rect(0f, 0f, 1f, 1f);
	public float scale = 1f;
	public float scaleX = 1f;
}

/// <summary>
/// A sprite from a sprite collection drawn as one quad. size is the sprite's size in world units at
/// scale 1; the quad is size times scale (times scaleX across) times the crop. RegenerateMesh
/// rebuilds the quad after the config changed, UpdateColors only its colours.
/// </summary>
public class GeekSprite : MonoBehaviour {
	public GeekSpriteReference sprite;
	public GeekSpriteConfig config = new GeekSpriteConfig();
	public Vector2 size = new Vector2(1f, 1f);

	private QuadData quad;

	public QuadData currentQuadData {
		get {
			if (quad == null) {
				RegenerateMesh();
			}
			return quad;
		}
	}

	void Awake() {
		RegenerateMesh();
	}

	public void SwapSprite(GeekSpriteReference sprite) {
		this.sprite = sprite;
		RegenerateMesh();
	}

	public void RegenerateMesh() {
		float width = size.x * config.scale * config.scaleX * config.crop.width;
		float height = size.y * config.scale * config.crop.height;
		quad = new QuadData(width, height);
		UpdateColors();
	}

	public void UpdateColors() {
		if (quad == null) {
			RegenerateMesh();
			return;
		}
		QuadVertex[] corners = { quad.topLeft, quad.topRight, quad.bottomLeft, quad.bottomRight };
		for (int i = 0; i < corners.Length; i++) {
			Color corner = config.colors != null && i < config.colors.Length ? config.colors[i] : Color.white;
			corners[i].color = new Color(corner.r * config.color.r, corner.g * config.color.g, corner.b * config.color.b, corner.a * config.color.a);
		}
	}

	// Sizes the sprite to the given world size at its current scale.
	internal void SetWorldSize(float x, float y) {
		config.scaleX = 1f;
		float scale = config.scale != 0f ? config.scale : 1f;
		size = new Vector2(x / scale, y / scale);
		RegenerateMesh();
	}
}

/// <summary>
/// Names a sprite: its collection and its name in it.
/// </summary>
[System.Serializable]
public class GeekSpriteReference {
	public string collection;
	public string sprite;

	public GeekSpriteReference(string collection, string sprite) {
		this.collection = collection;
		this.sprite = sprite;
	}
}

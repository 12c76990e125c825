using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite collection: an atlas whose material is the Resources asset named after the collection.
/// </summary>
public class GeekSpriteCollection {
	public readonly string name;
	private Material material;

	public GeekSpriteCollection(string name) {
		this.name = name;
	}

	public Material LoadMaterial() {
		if (material == null) {
			material = Resources.Load<Material>(name);
		}
		return material;
	}
}

/// <summary>
/// The sprite collections by name.
/// </summary>
public static class GeekSpriteIndex {
	private static Dictionary<string, GeekSpriteCollection> collections = new Dictionary<string, GeekSpriteCollection>();

	public static GeekSpriteCollection GetCollection(string name) {
		GeekSpriteCollection collection;
		if (!collections.TryGetValue(name, out collection)) {
			collection = new GeekSpriteCollection(name);
			collections.Add(name, collection);
		}
		return collection;
	}
}

/*
 * Memoises Resources.Load results by path in a static dictionary for the whole process.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ResourceCache {

	static Dictionary<string, object> cache = new Dictionary<string, object>();

	public static T Load<T>(string name) where T : class {
		// A cached entry is cast with as, so asking for the same name with another type returns
		// null.
		if (cache.ContainsKey (name))
			return cache [name] as T;

		Object asset = Resources.Load<Object> (name);
		// A failed load (null) is cached too, so later calls for that name return null without
		// loading again.
		cache.Add (name, asset);
		return asset as T;
	}
}

using System;
using System.Collections.Generic;
using AssemblyCSharp;

/// <summary>
/// Criteria types by the name alert definitions use in their "criteria" entries ("type").
/// </summary>
public static class Criteria {
	static Dictionary<string, Func<ICriteria>> factories = new Dictionary<string, Func<ICriteria>>();

	public static void AddCriteria(string name, Func<ICriteria> factory) {
		factories[name] = factory;
	}

	/// <summary>
	/// Returns null for a name that was never added.
	/// </summary>
	public static ICriteria Create(string name) {
		Func<ICriteria> factory;
		if (name == null || !factories.TryGetValue(name, out factory)) {
			return null;
		}
		return factory();
	}
}

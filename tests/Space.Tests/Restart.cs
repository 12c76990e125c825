using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

/// <summary>
/// Each test is a new start of the game, but the scripts' static fields live as long as the test
/// process. This puts them back as a fresh process has them: the values seen before the first
/// start, with fresh lists and dictionaries, and new instances for objects made with `new T()`.
/// </summary>
static class Restart {
	static Dictionary<FieldInfo, object> initial;

	static IEnumerable<FieldInfo> StaticFields () {
		foreach (Assembly assembly in new Assembly[] { typeof(InitWindow).Assembly, typeof(Device.Billing).Assembly }) {
			foreach (Type type in assembly.GetTypes()) {
				if (type.ContainsGenericParameters) {
					continue;
				}
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!field.IsLiteral) {
						yield return field;
					}
				}
			}
		}
	}

	public static void Statics () {
		if (initial == null) {
			initial = new Dictionary<FieldInfo, object>();
			foreach (FieldInfo field in StaticFields()) {
				RuntimeHelpers.RunClassConstructor(field.DeclaringType.TypeHandle);
				object value = field.GetValue(null);
				initial[field] = value is IList || value is IDictionary ? Copy(value) : value;
			}
			return;
		}
		foreach (KeyValuePair<FieldInfo, object> pair in initial) {
			FieldInfo field = pair.Key;
			object value = pair.Value;
			if (value is IList || value is IDictionary) {
				if (field.IsInitOnly) {
					Refill(field.GetValue(null), value);
					continue;
				}
				value = Copy(value);
			} else if (value != null && !(value is UnityEngine.Object) && !(value is Delegate) && !(value is string) && !value.GetType().IsValueType
					&& value.GetType().GetConstructor(Type.EmptyTypes) != null) {
				value = Activator.CreateInstance(value.GetType());
			}
			if (!field.IsInitOnly) {
				field.SetValue(null, value);
			}
		}
	}

	static object Copy (object collection) {
		object copy = Activator.CreateInstance(collection.GetType());
		Refill(copy, collection);
		return copy;
	}

	static void Refill (object target, object source) {
		if (target is IList) {
			((IList)target).Clear();
			foreach (object item in (IList)source) {
				((IList)target).Add(item);
			}
		} else {
			((IDictionary)target).Clear();
			foreach (DictionaryEntry entry in (IDictionary)source) {
				((IDictionary)target).Add(entry.Key, entry.Value);
			}
		}
	}
}

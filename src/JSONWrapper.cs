/*
 * Wraps a System.Text.Json node so the game's model classes can read values by key with loose type
 * conversion and write them back. Text is parsed by TryParseNode into a JsonObject or JsonArray.
 * Get and the typed getters go through Find, which looks a key up only when the wrapped node is an
 * object, and then Read, which converts one node into the asked type. Put goes the other way
 * through ToNode. Nested objects and arrays are wrapped in new JSONWrapper instances that hold the
 * same node, so IJSONEntity classes populate themselves recursively.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

using UnityEngine;

/// <summary>
/// An object that fills itself from a JSON object.
/// </summary>
public interface IJSONEntity {
	void PopulateFromJSON(JSONWrapper json);
}

/// <summary>
/// An object that writes itself as JSON text.
/// </summary>
public interface IJSONEncodable {
	string ConvertToJSON();
}

/// <summary>
/// A JSON object read and written by key. Parsing and printing are done by System.Text.Json; Get
/// converts a value to the asked type: primitives, enums (name or number), MongoDate ({"sec":N}
/// or a number), MongoID ({"$id":"..."} or a string), JSONWrapper, IJSONEntity classes and lists
/// of them. A missing key, a JSON null or a value of the wrong kind makes Get return false and
/// leaves the target as it was.
/// </summary>
public class JSONWrapper {
	public delegate IJSONEntity GetDefaultEntity();

	/// <summary>
	/// Input may have trailing commas and comments; printing uses relaxed escaping, so characters
	/// such as &lt; or non-ASCII letters are written as they are.
	/// </summary>
	private static readonly JsonDocumentOptions parseOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
	private static readonly JsonSerializerOptions printOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	/// <summary>
	/// A JsonArray when built from array text or an array element; then Find returns null and Put
	/// does nothing.
	/// </summary>
	private JsonNode node;

	public JSONWrapper() {
		node = new JsonObject();
	}

	/// <summary>
	/// Text that is not JSON gives an empty object (and a warning).
	/// </summary>
	public JSONWrapper(string json) {
		if (!TryParseNode(json, out node)) {
			Debug.LogWarning("JSONWrapper: not JSON: " + json);
			node = new JsonObject();
		}
	}

	private JSONWrapper(JsonNode node) {
		this.node = node;
	}

	internal static bool TryParse(string text, out JSONWrapper json) {
		JsonNode parsed;
		json = TryParseNode(text, out parsed) ? new JSONWrapper(parsed) : null;
		return json != null;
	}

	/// <summary>
	/// Text that parses to a scalar such as 5 or true is rejected, so a wrapper holds only an
	/// object or array; malformed text throws JsonException, which is caught.
	/// </summary>
	private static bool TryParseNode(string text, out JsonNode parsed) {
		parsed = null;
		if (string.IsNullOrEmpty(text)) {
			return false;
		}
		try {
			parsed = JsonNode.Parse(text, null, parseOptions);
		} catch (JsonException) {
			return false;
		}
		return parsed is JsonObject || parsed is JsonArray;
	}

	private JsonNode Find(string key) {
		JsonObject obj = node as JsonObject;
		JsonNode value;
		return obj != null && obj.TryGetPropertyValue(key, out value) ? value : null;
	}

	/// <summary>
	/// The current value is handed to Read so an IJSONEntity target is filled in place, not
	/// replaced; on failure value is left untouched.
	/// </summary>
	public bool Get<T>(string key, ref T value) {
		object result;
		if (!Read(Find(key), typeof(T), value, out result)) {
			return false;
		}
		value = (T)result;
		return true;
	}

	/// <summary>
	/// Replaces the list with the array's elements; elements that do not convert are skipped.
	/// </summary>
	public bool Get<T>(string key, ref List<T> value) {
		JsonArray array = Find(key) as JsonArray;
		if (array == null) {
			return false;
		}
		// A fresh list is built, so an array under the key replaces earlier contents; elements get
		// no existing object, so each entity is newly created.
		List<T> list = new List<T>();
		foreach (JsonNode item in array) {
			object result;
			if (Read(item, typeof(T), null, out result)) {
				list.Add((T)result);
			}
		}
		value = list;
		return true;
	}

	/// <summary>
	/// default(T) when the key is missing or does not convert, e.g. 0 for int, null for a class.
	/// </summary>
	public T Get<T>(string key) {
		T value = default(T);
		Get<T>(key, ref value);
		return value;
	}

	public string GetString(string key, string defaultValue) {
		Get(key, ref defaultValue);
		return defaultValue;
	}

	public int GetInt(string key, int defaultValue = 0) {
		Get(key, ref defaultValue);
		return defaultValue;
	}

	public long GetLong(string key, long defaultValue) {
		Get(key, ref defaultValue);
		return defaultValue;
	}

	public float GetFloat(string key, float defaultValue) {
		Get(key, ref defaultValue);
		return defaultValue;
	}

	public bool GetBool(string key, bool defaultValue) {
		Get(key, ref defaultValue);
		return defaultValue;
	}

	public T GetEnum<T>(string key, T defaultValue) {
		Get(key, ref defaultValue);
		return defaultValue;
	}

	/// <summary>
	/// An object's values as text; null when the key holds no object.
	/// </summary>
	public Dictionary<string, string> GetDictionary(string key) {
		JsonObject obj = Find(key) as JsonObject;
		if (obj == null) {
			return null;
		}
		Dictionary<string, string> result = new Dictionary<string, string>();
		foreach (KeyValuePair<string, JsonNode> pair in obj) {
			result[pair.Key] = Text(pair.Value);
		}
		return result;
	}

	/// <summary>
	/// A list of mixed entities: each element's "t" names the factory that makes it. Elements with
	/// an unknown "t" are skipped; null when the key holds no array.
	/// </summary>
	public List<T> GetList<T>(string key, Dictionary<string, GetDefaultEntity> factories) {
		JsonArray array = Find(key) as JsonArray;
		if (array == null) {
			return null;
		}
		List<T> list = new List<T>();
		foreach (JsonNode item in array) {
			JSONWrapper element = new JSONWrapper(item);
			GetDefaultEntity factory;
			// Non-object elements and objects whose "t" has no factory are skipped; the cast to T
			// throws if a factory makes an entity that is not a T.
			if (item is JsonObject && factories.TryGetValue(element.GetString("t", string.Empty), out factory)) {
				IJSONEntity entity = factory();
				entity.PopulateFromJSON(element);
				list.Add((T)entity);
			}
		}
		return list;
	}

	public void Put<T>(string key, T value) {
		JsonObject obj = node as JsonObject;
		if (obj != null) {
			// A null value stores a JSON null under the key rather than removing it.
			obj[key] = ToNode(value);
		}
	}

	public void Put<T>(string key, List<T> value) {
		JsonObject obj = node as JsonObject;
		if (obj != null) {
			obj[key] = ToNode(value);
		}
	}

	public string ConvertToJSON() {
		return node.ToJsonString(printOptions);
	}

	public override string ToString() {
		return ConvertToJSON();
	}

	private static bool Read(JsonNode value, Type type, object existing, out object result) {
		result = null;
		if (value == null) {
			return false;
		}
		if (type == typeof(JSONWrapper)) {
			// A primitive leaves result null, so Get reports false; arrays are wrapped like
			// objects.
			result = value is JsonValue ? null : new JSONWrapper(value);
		} else if (type == typeof(MongoDate)) {
			JsonObject obj = value as JsonObject;
			double sec;
			// {"sec":N} and a bare number both work; fractions truncate, 100.9 gives 100.
			if (Number(obj != null ? obj["sec"] : value, out sec)) {
				result = new MongoDate((int)sec);
			}
		} else if (type == typeof(MongoID)) {
			JsonObject obj = value as JsonObject;
			// A missing "$id" gives null from Text, so the read fails.
			string id = Text(obj != null ? obj["$id"] : value);
			if (id != null) {
				result = new MongoID(id);
			}
		} else if (type == typeof(StringID)) {
			string id = Text(value);
			if (id != null) {
				result = new StringID(id);
			}
		} else if (typeof(IJSONEntity).IsAssignableFrom(type)) {
			if (!(value is JsonValue)) {
				// A new entity needs a public parameterless constructor for
				// Activator.CreateInstance.
				IJSONEntity entity = (existing as IJSONEntity) ?? (IJSONEntity)Activator.CreateInstance(type);
				entity.PopulateFromJSON(new JSONWrapper(value));
				result = entity;
			}
		} else if (type.IsEnum) {
			object parsed;
			string text = Text(value);
			// Case is ignored and numeric text is accepted, so "mining" and "1" both give
			// Research.Type.Mining.
			if (text != null && Enum.TryParse(type, text, true, out parsed)) {
				result = parsed;
			}
		} else if (type == typeof(string)) {
			// Any primitive becomes its text, 5 gives "5"; objects and arrays give null, so the
			// read fails.
			result = Text(value);
		} else if (type == typeof(bool)) {
			double number;
			// Literals map directly; the string "TRUE" is true; numbers and numeric strings are
			// true when nonzero ("0" is false); any other string is false; objects and arrays
			// fail.
			JsonValueKind kind = value is JsonValue ? value.GetValueKind() : JsonValueKind.Object;
			if (kind == JsonValueKind.True || kind == JsonValueKind.False) {
				result = kind == JsonValueKind.True;
			} else if (kind == JsonValueKind.String && Text(value).ToLower() == "true") {
				result = true;
			} else if (Number(value, out number)) {
				result = number != 0;
			} else if (kind == JsonValueKind.String) {
				result = false;
			}
		} else if (type == typeof(long)) {
			long number;
			double real;
			// Parsing the text first keeps full 64-bit precision, which a double loses past 2^53;
			// "12.5" falls back to the double path and truncates to 12.
			if (long.TryParse(Text(value), NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) {
				result = number;
			} else if (Number(value, out real)) {
				result = (long)real;
			}
		} else if (type == typeof(int) || type == typeof(float) || type == typeof(double)) {
			double number;
			if (Number(value, out number)) {
				// The int cast truncates toward zero: 3.9 gives 3, -3.9 gives -3.
				result = type == typeof(int) ? (object)(int)number : type == typeof(float) ? (object)(float)number : number;
			}
		} else {
			Debug.LogWarning("JSONWrapper: cannot read a " + type.Name);
		}
		return result != null;
	}

	private static string Text(JsonNode value) {
		JsonValue primitive = value as JsonValue;
		if (primitive == null) {
			return null;
		}
		// Strings come back unquoted; other primitives as their JSON text, so 2.5 gives "2.5".
		return primitive.GetValueKind() == JsonValueKind.String ? primitive.GetValue<string>() : primitive.ToJsonString();
	}

	private static bool Number(JsonNode value, out double number) {
		number = 0;
		string text = Text(value);
		// Invariant culture reads "2.5" the same under any locale; quoted numbers such as "7" also
		// count.
		return text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
	}

	private static JsonNode ToNode(object value) {
		if (value == null) {
			return null;
		} else if (value is JSONWrapper) {
			// Cloned because a node that already has a parent cannot be added to another, and so
			// later changes to the source wrapper do not leak in.
			return ((JSONWrapper)value).node.DeepClone();
		} else if (value is IJSONEncodable) {
			string text = ((IJSONEncodable)value).ConvertToJSON();
			// The encodable's text is parsed again; empty text stores null.
			return string.IsNullOrEmpty(text) ? null : JsonNode.Parse(text, null, parseOptions);
		} else if (value is MongoDate) {
			// Written in the server form, usec always 0.
			return new JsonObject { ["sec"] = ((MongoDate)value).sec, ["usec"] = 0 };
		} else if (value is MongoID) {
			return new JsonObject { ["$id"] = ((MongoID)value)._id };
		} else if (value is string || value is StringID || value is Enum) {
			// Enums are written by name, which Read accepts back.
			return JsonValue.Create(value.ToString());
		} else if (value is bool) {
			return JsonValue.Create((bool)value);
		} else if (value is IList) {
			JsonArray array = new JsonArray();
			foreach (object item in (IList)value) {
				array.Add(ToNode(item));
			}
			return array;
		} else if (value is int || value is long || value is float || value is double) {
			// Formatted with invariant culture so the decimal separator is always a dot, then
			// parsed into a number node.
			return JsonNode.Parse(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		Debug.LogWarning("JSONWrapper: cannot write a " + value.GetType().Name);
		return null;
	}
}

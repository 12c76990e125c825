using System;
using System.Collections.Generic;

using UnityEngine;

public class JSONAttribute : System.Attribute { }

/// <summary>
/// Container representing a list of objects to be encoded/decoded.
/// </summary>
public class JSONList<T> : IJSONEncodable, IJSONEntity where T : class, IJSONEntity, IJSONEncodable, new()
{
	public List<T> data = new List<T>();

	/// <summary>
	/// Clears first so earlier items are not kept when "list" is absent.
	/// </summary>
	public void PopulateFromJSON(JSONWrapper json)
	{
		data.Clear();
		json.Get<T>("list", ref data);
	}

	public string ConvertToJSON()
	{
		JSONWrapper json = new JSONWrapper();
		json.Put<T>("list", data);
		return json.ConvertToJSON();
	}
}

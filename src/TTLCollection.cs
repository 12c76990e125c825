/*
 * Keeps keyed values that expire a set number of seconds after their timer was last reset. With
 * autoExpire set, every Get and Set first purges expired entries.
 */
using System;
using System.Collections.Generic;

public class TTLCollection<T> where T : class
{
	private bool autoExpire;
	protected Dictionary<string, TTLData<T>> data = new Dictionary<string, TTLData<T>>();

	public TTLCollection()
	{
	}
	public TTLCollection(bool autoExpire)
	{
		this.autoExpire = autoExpire;
	}
	public TTLData<T> Get(string key)
	{
		return Get(key, null);
	}
	public TTLData<T> Get(string key, TTLData<T> defaultValue)
	{
		if (autoExpire)
			RemoveExpired();

		// A non-null default for a missing key is stored under that key by the Set below.
		TTLData<T> item = defaultValue;
		if (data.ContainsKey(key))
			item = data[key];

		if (item != null)
		{
			// Without autoExpire, expired items are still returned, and callers must check expired
			// themselves.
			if (autoExpire && item.expired)
			{
				Remove(key);
				item = null;
			}
			else
			{
				// Storing the item again does not call Reset, so reading never extends its life.
				Set(key, item);
			}
		}

		return item;
	}
	public void Remove(string key)
	{
		data.Remove(key);
	}
	public void RemoveAll()
	{
		data.Clear();
	}
	public void RemoveExpired()
	{
		List<string> keys = new List<string>();
		foreach(KeyValuePair<string, TTLData<T>> pair in data)
		{
			if (pair.Value.expired)
				keys.Add(pair.Key);
		}
		keys.ForEach(Remove);
	}
	public TTLData<T> Set(string key, TTLData<T> item)
	{
		if (autoExpire)
			RemoveExpired();

		if (data.ContainsKey(key))
			data[key] = item;
		else
			data.Add(key, item);

		return item;
	}
}

public class TTLData<T>
{
	public T             data;
	/// <summary>
	/// The timer starts at construction in local time. With a lifespan of 30, the item is expired
	/// once 30.0 seconds have passed.
	/// </summary>
	protected DateTime   lastTime = DateTime.Now;
	public double        lifespan = 30;

	public TTLData(T data) : this (data, 30.0)
	{
	}
	public TTLData(T data, double lifespan)
	{
		this.data        = data;
		this.lifespan    = lifespan;
	}

	public double duration
	{ get { return (DateTime.Now - lastTime).TotalSeconds; } }

	public bool   expired
	{ get { return duration >= lifespan; } }

	public void   Reset() { lastTime = DateTime.Now; }
}

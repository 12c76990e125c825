/*
 * Resource is an amount that grows linearly over time from a value received in JSON.
 * ResourceCollection holds four amounts and supports a combined nanite value, an all-components
 * comparison and addition.
 */
using UnityEngine;
using System;

[Serializable]
public class Resource : IJSONEntity
{
	private float _current;
	public float increment;
	private DateTime lastUpdate;

	public int current	{
		// Growth is measured on the local clock from the last populate. Example: base 100,
		// increment 0.5, 7 seconds later gives floor(103.5) = 103.
		get { return Mathf.FloorToInt(_current + (float)(DateTime.Now - lastUpdate).TotalSeconds * increment); }
	}

	public float baseCurrent {
		get { return _current; }
		set { _current = value; }
	}

	public void PopulateFromJSON(JSONWrapper json)
	{
		// The timestamp is taken on arrival, so growth starts when the JSON is read.
		lastUpdate = DateTime.Now;
		json.Get("c", ref _current);
		json.Get("i", ref increment);
	}

	public void UpdateFrom(Resource source)
	{
		_current = source._current;
		increment = source.increment;
		// Copying lastUpdate keeps the source's growth origin instead of restarting it.
		lastUpdate = source.lastUpdate;
	}

	public override string ToString ()
	{
		return string.Format("[Resource current:{0} increment:{1} ]", current, increment);
	}
}

[Serializable]
public class ResourceCollection : IJSONEntity
{
	public float metal;
	public float gas;
	public float crystal;
	public float nanites;

	public void PopulateFromJSON(JSONWrapper json)
	{
		json.Get("m", ref metal);
		json.Get("g", ref gas);
		json.Get("c", ref crystal);
		json.Get("n", ref nanites);
	}

	public void UpdateFrom(ResourceCollection source)
	{
		this.metal = source.metal;
		this.gas = source.gas;
		this.crystal = source.crystal;
		this.nanites = source.nanites;
	}

	public int GetNaniteValue()
	{
		// Each of metal, gas and crystal is divided by its codex rate and rounded on its own
		// before summing. Example: metal 260 at a rate of 100 adds 3.
		return Mathf.RoundToInt(metal / Codex.instance.NANITE_VALUE_METAL) +
			Mathf.RoundToInt(gas / Codex.instance.NANITE_VALUE_GAS) +
			Mathf.RoundToInt(crystal / Codex.instance.NANITE_VALUE_CRYSTAL) +
			Mathf.RoundToInt(nanites);
	}

	public static bool operator >= (ResourceCollection a, ResourceCollection b) {
		// True only when every one of the four amounts is at least the other's.
		return a.crystal >= b.crystal && a.gas >= b.gas && a.metal >= b.metal && a.nanites >= b.nanites;
	}

	public static bool operator <= (ResourceCollection a, ResourceCollection b) {
		return !(a >= b);
	}

	public static ResourceCollection operator + (ResourceCollection a, ResourceCollection b) {
		return new ResourceCollection () {
			crystal = a.crystal + b.crystal,
			gas     = a.gas     + b.gas,
			metal   = a.metal   + b.metal,
			nanites = a.nanites + b.nanites
		};
	}
}

/*
 * Stores numbered ship-count presets in PlayerPrefs as JSON under "FleetConfig_" plus the index. A
 * short tap on a FleetConfigButton raises Load so a listener can apply the preset. Holding for
 * more than two seconds raises Save so a listener can fill the config, and the button then writes
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FleetConfig {
	
	Dictionary<Ship.Type,int> ships = new Dictionary<Ship.Type, int>();

	
	public static FleetConfig Load(int index){
		
		FleetConfig config = new FleetConfig ();

		// With no stored JSON the config stays empty, and Get returns 0 for every type.
		string json = PlayerPrefs.GetString ("FleetConfig_"+index, null);
		if (!string.IsNullOrEmpty (json)) {
			JSONWrapper j = new JSONWrapper(json);

			foreach(Ship.Type type in Enum.GetValues(typeof(Ship.Type))){

				// Every enum value gets an entry, with 0 when the key is absent from the JSON.
				config.ships.Add(type,j.GetInt(type.ToString(),0));
			}
		}

		return config;
	}

	public int Get(Ship.Type type){

		if (ships.ContainsKey (type)){
			return ships [type];
		}
		return 0;
	}

	public void Set(Ship.Type type, int amount){
		if (!ships.ContainsKey (type)) {
			ships.Add (type, amount);
		} else {
			ships[type] = amount;
		}
	}


	public static void Save(FleetConfig conf, int index){

		JSONWrapper j = new JSONWrapper ();

		foreach (var kv in conf.ships) {
			j.Put(kv.Key.ToString(),kv.Value);
		}

		PlayerPrefs.SetString ("FleetConfig_"+index, j.ConvertToJSON ());
	}
}

public class FleetConfigButton : MonoBehaviour {

	public int index;
	public InputElement input;

	FleetConfig _conf;
	/// <summary>
	/// Loaded lazily on first access; later Set calls stay in memory until the next Save.
	/// </summary>
	public FleetConfig conf{get{

			if(_conf==null){
				_conf = FleetConfig.Load(index);
			}

			return _conf;
		}
	}


	public event Action<FleetConfigButton> Load;
	public event Action<FleetConfigButton> Save;

	
	void OnEnable(){
		input.inputAction += OnInputAction;
	}

	void OnDisable(){
		input.inputAction -= OnInputAction;
	}

	bool isDown;
	float downTime;

	void Update(){

		// Fires once per hold, because isDown is cleared. That also stops the release after a long
		// press from triggering Load.
		if(isDown && Time.time > downTime+2){
			if(Save!=null)
				Save(this);

			FleetConfig.Save(conf,index);
			isDown=false;
			
		}
	}

	void OnInputAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action==InputElement.InputAction.DOWN){
			isDown=true;
			downTime = Time.time;
		}else if(action == InputElement.InputAction.UP){

			// Needs isDown still set, so a release after a long-press save does not load.
			if(isDown && input.IsConsideredClick()){
				if(Load!=null)
					Load(this);
			}
		
			isDown = false;
		}
		
	}


}

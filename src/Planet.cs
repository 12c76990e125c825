/*
 * Models one planet parsed from server JSON and derives live values from it on the client.
 * PopulateFromJSON rebuilds buildings and research by walking their enum types, fills the other
 * lists and dates, and stamps lastUpdate, from which GetCappedResources accrues production until
 * the next parse. GetBonus sums the bonus entries of every built building and research level, and
 * that sum drives storage caps, production rates and the speed helpers. The Set methods replace an
 * entry of the same type and raise GameWindow's update event, as Update does for buildings whose
 * Update returns true.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class Planet : IJSONEncodable, IJSONEntity {
	public StringID _id;
	public List<Building> buildings = new List<Building>();
	public List<string> defenses = new List<string>();
	public List<Ship> ships = new List<Ship>();
	public List<Research> research = new List<Research>();
	public List<Fleet> fleets = new List<Fleet>();
	public MongoDate premium;
	public List<string> inventory = new List<string>();
	public List<string> inventoryEquiped = new List<string>();
	public StringID owner;
	/// <summary>
	/// Raw map coordinates as [x, y], starting at 0,0. x and y floor them, while Distance uses them
	/// unrounded.
	/// </summary>
	private List<float> loc = new List<float>(2){0,0};
	
	/// <summary>
	/// Stored amounts as last read from "r"; the public resources property goes through
	/// GetCappedResources, which adds production accrued since lastUpdate.
	/// </summary>
	private ResourceCollection _resources = new ResourceCollection();

	/// <summary>
	/// Each read builds a new collection from _resources and the elapsed time, so two reads can
	/// differ and changes to the result never reach _resources.
	/// </summary>
	public ResourceCollection resources {
		get {
			return GetCappedResources();
		}
	}

	public MongoDate dateAdded = new MongoDate();
	public MongoDate shield = new MongoDate();
	public MongoDate holidayShield = new MongoDate();
	public Ranking rank = new Ranking();
	public AllianceStatus alliance;
	public List<int> medals = new List<int>();
	/// <summary>
	/// Set to local time at each parse; GetCappedResources measures elapsed seconds from it.
	/// </summary>
	private System.DateTime lastUpdate;
	/// <summary>
	/// The cap is the Codex base plus the summed storage bonus truncated to int, less one. For
	/// example, a base of 10000 and a bonus of 2500.7 give 12499.
	/// </summary>
	public int maxMetal { get { return Codex.instance.STORAGE_BASE_METAL + (int)GetBonus("sbm")-1;} }
	public int maxCrystal{ get { return Codex.instance.STORAGE_BASE_CRYSTAL + (int)GetBonus("sbc")-1;} }
	public int maxGas 	{ get { return Codex.instance.STORAGE_BASE_GAS + (int)GetBonus("sbg")-1; } }
	public int maxNanites { get { return Codex.instance.STORAGE_BASE_NANITES + (int)GetBonus("sbn")-1; } }
	public Color colour = new Color(1,1,1,1);
	public Commander commanders { get; private set; }
	public MongoDate rookieUntil = new MongoDate();
	public int rookiePoints ;
	public MongoDate mapSave;
	public BotBan botBan;
	public int level;

	public RatingLevel ownerLevel {
		get {
			return Codex.instance.GetLevel(rank.currentTotalRating);
		}
	}

	public Planet() {
		// This hex also serves as the fallback for the first parse, because PopulateFromJSON falls
		// back to the current colour.
		colour = ColorExtensions.FromHex ("4e6c85");
	}

	/// <summary>
	/// Flooring rounds toward negative infinity, so 12.7 gives 12 and -0.5 gives -1.
	/// </summary>
	public int x { get {return Mathf.FloorToInt(loc[0]);} }
	public int y { get {return Mathf.FloorToInt(loc[1]);} }

	public int seedID {
		get {
			// Takes the first five characters of the id's MD5() string, turns every non-digit into
			// 1 and parses the result, so the value is 0 to 99999. For example, "a3f0b" becomes
			// 13101.
			return int.Parse(Regex.Replace(_id.ToString().MD5().Substring(0, 5), "[^0-9]", "1"));
		}
	}

	public int GetMedalCount(int medal) {
		// medals is indexed by medal number, and an index at or past the end counts as 0. A list
		// of length 2 reports 0 for medal 5.
		return medals.Count > medal ? medals[medal] : 0;
	}

	/// <summary>
	/// Starts from the stored amounts and builds a per-second rate from the Codex defaults plus
	/// each built building's production. Each resource's rate is scaled by (1 + rb + its own bonus)
	/// and by the premium factor, then rate times elapsed seconds is added, floored per resource.
	/// </summary>
	public ResourceCollection GetCappedResources () {
		ResourceCollection retVal = new ResourceCollection();
		// Elapsed time comes from the local clock, not server time.
		float seconds = (float)(System.DateTime.Now-lastUpdate).TotalSeconds;
		retVal.metal = _resources.metal;
		retVal.crystal= _resources.crystal;
		retVal.gas = _resources.gas;
		retVal.nanites = _resources.nanites;

		ResourceCollection resAdd = new ResourceCollection();

		float bonus = 1 + GetBonus("rb");
		float metalBonus = GetBonus("rbm");
		float gasBonus = GetBonus("rbg");
		float crystalBonus = GetBonus("rbc");
		float naniteBonus = GetBonus("rbn");

		resAdd.crystal = Codex.instance.DEFAULT_CRYSTAL_PRODUCTION;
		resAdd.gas = Codex.instance.DEFAULT_GAS_PRODUCTION;
		resAdd.metal = Codex.instance.DEFAULT_METAL_PRODUCTION;
		resAdd.nanites = Codex.instance.DEFAULT_NANITE_PRODUCTION;

		foreach (Building building in buildings) {
			// Buildings at level -1 are skipped, here and in GetBonus.
			if(building.level == -1) {continue;}
			resAdd += building.info.production;
		}
		

		// Negative rates clamp to zero, so a large negative bonus cannot reduce stock. For
		// example, a rate of 2 with rb 0.1 and rbm 0.4, without premium, gives 2 × 1.5 = 3 per
		// second.
		resAdd.metal = Mathf.Max(0, resAdd.metal * (bonus+metalBonus) * (IsPremium() ?  Codex.instance.PREMIUM_RESOURCE_BONUS : 1));
		resAdd.gas 	= Mathf.Max(0, resAdd.gas * (bonus+gasBonus) *(IsPremium() ?  Codex.instance.PREMIUM_RESOURCE_BONUS : 1));
		resAdd.crystal =Mathf.Max(0, resAdd.crystal * (bonus+crystalBonus)*(IsPremium() ?  Codex.instance.PREMIUM_RESOURCE_BONUS : 1));
		resAdd.nanites = Mathf.Max(0, resAdd.nanites * (bonus+naniteBonus) *(IsPremium() ?  Codex.instance.PREMIUM_RESOURCE_BONUS : 1));
		
		// Flooring happens per resource: 3 per second over 10.5 seconds adds 31.
		retVal.metal += Mathf.FloorToInt(resAdd.metal * seconds) ;
		retVal.crystal += Mathf.FloorToInt(resAdd.crystal * seconds);
		retVal.gas += Mathf.FloorToInt(resAdd.gas*seconds);
		retVal.nanites += Mathf.FloorToInt(resAdd.nanites*seconds);

		// Clamps to the cap but never below the stored amount. Stored 100, accrued 160 and cap 150
		// give 150, while stored 200 over a cap of 150 stays 200.
		retVal.metal = Mathf.Max(_resources.metal, Mathf.Min(retVal.metal,maxMetal));
		retVal.crystal = Mathf.Max(_resources.crystal, Mathf.Min(retVal.crystal,maxCrystal));
		retVal.gas = Mathf.Max(_resources.gas, Mathf.Min(retVal.gas,maxGas));
		retVal.nanites = Mathf.Max(_resources.nanites, Mathf.Min(retVal.nanites,maxNanites));

		return retVal;
	}

	
	/// <summary>
	/// Exact JSON of the last parse; ConvertToJSON returns it, so changes made to fields afterwards
	/// are not reflected.
	/// </summary>
	private string originalJSON;
	public string ConvertToJSON () {
		return originalJSON;
	}
	
	public void PopulateFromJSON (JSONWrapper json) {
		originalJSON = json.ConvertToJSON();
		Debug.Log(originalJSON);

		// Restarts the accrual clock, so the amounts read from "r" count as current from this
		// moment.
		lastUpdate = System.DateTime.Now;

		_id = new StringID( json.GetString("_id", string.Empty) );
		owner = new StringID( json.GetString("o", string.Empty) );
		JSONWrapper buildingJSON = new JSONWrapper();
		// Buildings are rebuilt on every parse. Only Building.Type names found as keys under "b"
		// are added, so any other key there is ignored.
		buildings.Clear();
		json.Get("b", ref buildingJSON);
		
		foreach (Building.Type buildingType in System.Enum.GetValues(typeof(Building.Type))) {
			Building build = new Building();
			if(buildingJSON.Get<Building>(buildingType.ToString() , ref build)) {
				// Each parsed building gets this planet as its planet reference, as SetBuilding
				// also does; research items get none.
				build.planet = this;
				buildings.Add(build);
			}
		}
		
		// The ship list is replaced by a freshly parsed list rather than merged.
		ships = Ship.ParseListFromJSON( "s", json);
		
		json.Get("loc", ref loc);
		json.Get<ResourceCollection>("r", ref _resources);
		json.Get("lv", ref level);
		// Research is rebuilt the same way as buildings, from Research.Type names found as keys
		// under "re".
		research.Clear ();
		JSONWrapper researchJSON = new JSONWrapper();
		json.Get("re", ref researchJSON);
		foreach (Research.Type researchType in System.Enum.GetValues(typeof(Research.Type))) {
			Research researchItem = new Research();
			if(researchJSON.Get<Research>(researchType.ToString() , ref researchItem)) {
				this.research.Add(researchItem);
			}
		}
		fleets.Clear();
		json.Get<Fleet>("f", ref fleets);
		// premium, alliance and mapSave become null when Get finds no value, and IsPremium treats
		// a null premium as not premium.
		premium = new MongoDate();
		if(!json.Get<MongoDate>("pre", ref premium)) {
			premium = null;
		}

		alliance = new AllianceStatus();
		if(!json.Get<AllianceStatus>("alliance", ref alliance)) {
			alliance = null;
		}

		json.Get<MongoDate>("da",ref dateAdded);
		json.Get<MongoDate>("shi",ref shield);
		inventory.Clear ();
		json.Get("inv",ref inventory);
		inventoryEquiped.Clear ();
		json.Get("inve",ref inventoryEquiped);
		json.Get<Ranking>("rank",ref rank);
		medals.Clear();
		json.Get("medals",ref medals);
		json.Get<MongoDate>("holidayShield",ref holidayShield);
		// The current colour is the fallback, so a parse without "colour" keeps the previous one.
		colour = ColorExtensions.FromHex (json.GetString ("colour", ColorExtensions.ToHex(colour)));
		// A missing "commanders" yields a fresh Commander, so commanders is never null after a
		// parse.
		commanders = json.Get<Commander>("commanders") ?? new Commander();
		// rookiePoints falls back to 0, not to its previous value.
		rookiePoints = json.GetInt("rookiePoints",0);
		json.Get<MongoDate>("rookieUntil",ref rookieUntil);

		mapSave = new MongoDate();
		if(!json.Get<MongoDate>("mapSave", ref mapSave)) {
			mapSave = null;
		}

		botBan = json.Get<BotBan>("botBan");
	}

	public bool IsBotBanned() {
		// botBan is null when "botBan" is absent, and then the planet is not banned.
		return botBan != null && botBan.banDate.sec > (SpaceClient.serverTime).sec;
	}

	public bool IsRookie () {
		// A planet is a rookie while GetSecondsBetween for rookieUntil is positive, the same test
		// IsPremium uses for premium.
		return (SpaceClient.GetSecondsBetween(rookieUntil) > 0);
	}

	/// <summary>
	/// Ticks every building and raises GameWindow's update event for each one whose Update returns
	/// true.
	/// </summary>
	public void Update() {
		buildings.ForEach(obj => {
			if(obj.Update()) {
				GameWindow.RaiseUpdateEvent(obj.type);
			}
		});
	}

	public bool IsPremium () {
		return (premium == null ? false : SpaceClient.GetSecondsBetween(premium) > 0);
	}	

	public bool IsProtected () {
		// Negates the seconds for dateAdded and compares the result with PROTECTION_PEROID. A
		// value of -500 against a period of 1000 gives 500 < 1000, so the planet is protected.
		return -SpaceClient.GetSecondsBetween(dateAdded) < Codex.instance.PROTECTION_PEROID;
	}

	
	public enum ShieldState {
		NotActive,
		Recharging,
		Active
	}

	/// <summary>
	/// Three bands: seconds at or above 0 are Active, between -SHIELD_COOLDOWN and 0 are
	/// Recharging, and at or below -SHIELD_COOLDOWN are NotActive. With a cooldown of 3600, -100 is
	/// Recharging and -3600 is NotActive.
	/// </summary>
	public ShieldState HasShield () {
		float seconds = SpaceClient.GetSecondsBetween(shield);
		if(seconds <= -Codex.instance.SHIELD_COOLDOWN) {
			return ShieldState.NotActive;
		} else if(seconds < 0) {
			return ShieldState.Recharging;
		} else {
			return ShieldState.Active;
		}
	}	
	public bool HasFlagShip () {
		return fleets.Find((obj)=>obj.owner == owner && obj.hasFlagship) == null;
	}

	/// <summary>
	/// Returns the first building of the type, or null when there is none; HasRequirements relies
	/// on that null.
	/// </summary>
	public Building GetBuilding (Building.Type type) {
		return buildings.Find ((obj) => (obj.type == type));
	}

	/// <summary>
	/// Removes the first existing building of the same type before adding, links the new one to
	/// this planet and notifies GameWindow.
	/// </summary>
	public void SetBuilding (Building building) {
		Building existing = GetBuilding(building.type);
		if(existing != null) {
			buildings.Remove( existing );
		}
		buildings.Add(building);
		building.planet = this;
		GameWindow.RaiseUpdateEvent(building.type);
	}

	public float GetShipCreationSpeed (float duration) {
		return GetBonusDuration(duration, "cs");
	}

	/// <summary>
	/// Shortens a duration by 1 plus the summed bonus of the given type, then by the premium
	/// factor, with a 5-second floor before and after. For example, 100 with bonus 0.25 gives 80,
	/// and a premium factor of 0.5 then gives 40. An input of 3 is raised to 5, divided to 4 and
	/// raised back to 5.
	/// </summary>
	private float GetBonusDuration (float duration, string type) {
		duration = duration < 5 ? 5 : duration;
		float bonus = 1 + GetBonus(type);
		duration /= bonus;
		duration *= IsPremium() ? Codex.instance.PREMIUM_SPEED_BONUS : 1;
		duration = duration < 5 ? 5 : duration;
		return duration;
	}


	public float GetBuildSpeed (float duration) {
		return GetBonusDuration(duration, "bs");
	}

	public float GetResearchSpeed (float duration) {
		return GetBonusDuration(duration, "rs");
	}

	/// <summary>
	/// Adds the given type's value from every bonus entry of each built building's and research
	/// item's levelInfo. With no matches it returns 0, which callers add to 1 or to a base.
	/// </summary>
	public float GetBonus (string type) {
		float retVal = 0;
		foreach (Building building in buildings) {
			if(building.level == -1) {continue;}
			foreach (Bonus bonus in building.levelInfo.bonus) {
				retVal += bonus.GetBonus(type);
			}
		}

		foreach (Research researchItem in research) {
			if(researchItem.level == -1) {continue;}
			foreach (Bonus bonus in researchItem.levelInfo.bonus) {
				retVal += bonus.GetBonus(type);
			}
		}

		return retVal;
	}

	public Ship GetShip (Ship.Type type) { 
		return ships.Find((obj)=> obj.type == type);
	}
	
	/// <summary>
	/// Replaces by type as SetBuilding does, but sets no planet reference.
	/// </summary>
	public void SetShip (Ship ship) {
		Ship existing = GetShip(ship.type);
		if(existing != null) {
			ships.Remove(existing);
		}
		ships.Add(ship);
		GameWindow.RaiseUpdateEvent(ship.type);
	}

	public Research GetResearch (Research.Type type) {
		return research.Find((obj)=> obj.type == type);
	}

	public void SetResearch (Research researchItem) {
		Research existing = GetResearch(researchItem.type);
		if(existing != null) {
			research.Remove(existing);
		}
		research.Add(researchItem);	
		GameWindow.RaiseUpdateEvent(researchItem.type);
	}

	/// <summary>
	/// Every requirement must pass. "r" needs the research present at the required level or above,
	/// "u" needs the same for a building, and "e" needs premium. Other type codes are ignored, and
	/// an empty list passes. For example, a "u" requirement of level 3 fails for a building at
	/// level 2.
	/// </summary>
	public bool HasRequirements (List<Requirement> requirements) {
		foreach(Requirement require in requirements) {
			if(require.type == "r") {
				Research planetResearch = GetResearch(require.research);
				if(planetResearch == null) {
					return false;
				} else {
					if(planetResearch.level < require.level) {
						return false;
					}
				}
			} else if(require.type == "u") {
				Building building = GetBuilding(require.building);
				if(building == null) {
					return false;
				} else {
					if(building.level < require.level) {
						return false;
					}
				}
			} else if(require.type == "e") {
				if(!IsPremium()) {
					return false;
				}
			}
		}
		return true;
	}

	public override string ToString() {
		return string.Format("[Planet _id:{0}]",
		                     _id);
	}

		
	/// <summary>
	/// Uses the unrounded loc values, so (0,0) to (3,4) is 5 whatever x and y floor to.
	/// </summary>
	public static float Distance(Planet fromPlanet, Planet toPlanet) {
		float dx = fromPlanet.loc[0] - toPlanet.loc[0];
		float dy = fromPlanet.loc[1] - toPlanet.loc[1];
		return Mathf.Sqrt( dx * dx + dy * dy );
	}
}

/*
 * Holds the game's static tuning data in one shared instance: per-type building, ship and research
 * definitions, purchases, rating levels, missions, daily rewards, items, shields, announcements
 * and numeric constants. On construction it rebuilds itself from the JSON last stored in
 * PlayerPrefs. Each PopulateFromJSON call replaces the lists, reads the constants, derives the
 * rating-level bounds, writes the JSON back to that store and then raises OnUpdate. The lookup
 * methods search these lists by type or by index, so they reflect whatever was loaded last.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * The game data container for all static game data. Building/Ship/Research attributes, costs, time. The Codex
 * is populated from JSON and cached.
 */
public class Codex: IJSONEntity
{
	/// <summary>
	/// Created during static initialization, so the constructor's cache read runs the first time
	/// the class is touched.
	/// </summary>
	public static readonly Codex instance = new Codex();
	
	/// <summary>
	/// Raised at the end of every PopulateFromJSON, including the one the constructor runs when a
	/// cache exists.
	/// </summary>
	public static event Action OnUpdate;
	
	/// <summary>
	/// Definition lists are filled only by PopulateFromJSON. The Get overloads and accessors below
	/// search these fields or return them directly, so callers hold the live lists.
	/// </summary>
	private List<BuildingInfo> buildings = new List<BuildingInfo>();
	private List<ShipInfo> ships = new List<ShipInfo>();
	private List<ResearchInfo> research = new List<ResearchInfo>();
	private List<SpacePurchase> purchases = new List<SpacePurchase>();
	private List<RatingLevel> levels = new List<RatingLevel>();
	private List<Mission> missions = new List<Mission>();
	private List<ResourceCollection> dailyRewards = new List<ResourceCollection>();
	private List<InventoryItem> inventoryItems = new List<InventoryItem>();
	private List<Shield> shields = new List<Shield>();
	private List<Announcement> announcements = new List<Announcement>();
	/// <summary>
	/// Per-type build caps are held as Ship entries and read through GetMaxBuildAmount. The whole
	/// list is replaced on each load.
	/// </summary>
	private List<Ship> maxBuildAmounts = new List<Ship>();
	/// <summary>
	/// Maps an event name to its description text. It is replaced on load, and a missing dictionary
	/// becomes an empty one, so it is not null afterwards.
	/// </summary>
	private Dictionary<string, string> eventDescriptions = new Dictionary<string, string>();
	
	// State data loaded at start
	public float PREMIUM_SPEED_BONUS = 0.5f;
	public float PREMIUM_RESOURCE_BONUS = 1.5f;
	public int GALAXY_WIDTH = 1000;
	public int GALAXY_HEIGHT = 1000;
	public ResourceCollection facebookReward = new ResourceCollection();
	public float NANITES_PER_SECOND = 1.0f;
	
	public int NANITE_VALUE_METAL = 1000;
	public int NANITE_VALUE_GAS = 1000;
	public int NANITE_VALUE_CRYSTAL = 100;
	
	public int STORAGE_BASE_METAL = 25000;
	public int STORAGE_BASE_GAS = 25000;
	public int STORAGE_BASE_CRYSTAL = 25000;
	public int STORAGE_BASE_NANITES = 10000;
	
	public int SCAN_BASE_CRYSTAL = 1000;
	public float SCAN_BASE_ACCURACY = 0.50f;

	public float DEFAULT_GAS_PRODUCTION = 1.0f;
	public float DEFAULT_METAL_PRODUCTION = 1.0f;
	public float DEFAULT_CRYSTAL_PRODUCTION;
	public float DEFAULT_NANITE_PRODUCTION = 0.0f;
	
	public int PROTECTION_PEROID = 172800; // 48hr
	public int SHIELD_COOLDOWN;
	public float SHIELD_HOLIDAY_DURATION;
	public float SHIELD_HOLIDAY_RECHARGE = 0.0f; // 0hr
	public int SHIELD_HOLIDAY_NANITES;
	
	public int DEFAULT_FLEET_COUNT = 5;
	public float EventCountdownDuration = 14.0f*24.0f*60.0f*60.0f; // 14 days in seconds

	/// <summary>
	/// Commander level bonus to attacks
	/// </summary>
	public int CommanderAttackLevelBonus = 1;
	
	/// <summary>
	/// Commander level bonus to defend
	/// </summary>
	public int CommanderDefenseLevelBonus = 1;

	/// <summary>
	/// Grace for level difference between own commander and target's commander before penalties assigned
	/// </summary>
	public float CommanderLevelRange = 2.35f;

	/// <summary>
	/// Division count per league. The first entry belongs to the league that Leagues names Warlord,
	/// and Leagues sums these counts to turn page numbers into leagues, which gives 193 pages with
	/// these defaults.
	/// </summary>
	private List<int> _leagues = new List<int>(){3,5,10,25,50,100};
	private int _leagueSize = 50;
	/// <summary>
	/// Medal experience values indexed by medal number, replaced from "medalExp" on each load.
	/// </summary>
	private List<int> _medalExp = new List<int>(){3,5,10,25,50};
	/// <summary>
	/// PopulateFromJSON resets both reward tables to seven zeros before reading, so these six-value
	/// defaults last only until the first load.
	/// </summary>
	public List<int> eventRewardsNormal = new List<int> {3, 5, 10, 25, 50, 100};
	public List<int> eventRewardsSilver = new List<int> {3, 5, 10, 25, 50, 100};

	public float ALLIANCE_BONUS_HUNDRED = 1.0f;
	public int ALLIANCE_BONUS_CAP = 10;

	public Codex()
	{
		pvpMessage = "Active PvP Leaderboard";
		// If PlayerPrefs holds an earlier Codex JSON, it is loaded here so the data is usable
		// before any new JSON arrives. This also rewrites the cache with the same text and raises
		// OnUpdate.
		if( !string.IsNullOrEmpty( cache ) )
		{
			PopulateFromJSON( new JSONWrapper( cache ) );
		}
	}

	/// <summary>
	/// An unknown name gets a generic sentence instead of throwing from the dictionary indexer.
	/// </summary>
	public String GetEventDescription(string name)
	{
		if(!eventDescriptions.ContainsKey(name))
		{
			return "An Unknown event is occuring.";
		}
		return eventDescriptions[name];
	}

	public List<int> leagues
	{
		get
		{
			return _leagues;
		}
	}

	public int leagueSize
	{
		get
		{
			return _leagueSize;
		}
	}

	public bool PvPLeaderboardActive { get; private set; }

	/// <summary>
	/// Persists the most recent Codex JSON under the PlayerPrefs key "SpaceCodex". A read returns
	/// an empty string when nothing has been saved.
	/// </summary>
	public static string cache
	{
		get
		{
			return PlayerPrefs.GetString("SpaceCodex", string.Empty);
		}
		set
		{
			PlayerPrefs.SetString("SpaceCodex", value);
		}
	}

	/// <summary>
	/// Returns 0 for a medal index at or past the end of the list. For example, index 5 with the
	/// five default values gives 0.
	/// </summary>
	public int MedalExp(int medal)
	{
		return _medalExp.Count > medal ? _medalExp[medal] : 0;
	}

	/// <summary>
	/// A type with no entry in maxBuildAmounts is capped at 10000.
	/// </summary>
	public int GetMaxBuildAmount(Ship.Type type)
	{
		var ship = maxBuildAmounts.Find(s=>s.type == type);
		return ship == null ? 10000 : ship.amount;
	}

	public string pvpMessage { get; private set; }

	/// <summary>
	/// The lists are read before levels are sorted and bounded, and the cache write and OnUpdate
	/// come last, so listeners only see fully loaded data.
	/// </summary>
	public void PopulateFromJSON( JSONWrapper json )
	{
		// Each list is emptied before its key is read, so nothing from an earlier load stays in it
		// unless the new JSON supplies it again.
		buildings.Clear();
		json.Get< BuildingInfo >( "buildings", ref buildings );
		
		ships.Clear();
		json.Get< ShipInfo >( "ships", ref ships );
		
		research.Clear();
		json.Get< ResearchInfo >( "research", ref research );
		
		purchases.Clear();
		json.Get< SpacePurchase >( "purchases", ref purchases );
		
		levels.Clear();
		json.Get< RatingLevel >( "levels", ref levels );
		
		missions.Clear();
		json.Get< Mission >( "missions" , ref missions );
		
		dailyRewards.Clear();
		json.Get< ResourceCollection >( "dailyRewards", ref dailyRewards );
		
		inventoryItems.Clear();
		json.Get< InventoryItem >( "inventory", ref inventoryItems );
		
		shields.Clear();
		json.Get< Shield >( "shields", ref shields );
		
		announcements.Clear();
		json.Get< Announcement >( "announcements", ref announcements);
		
		// Levels are sorted by minRating so that each level can take its upper bound from the
		// level after it.
		levels.Sort((x,y)=> x.minRating < y.minRating  ? -1 : 1 );
		for(var i=0;i<levels.Count;i++)
		{
			// The bands become half-open. With minimums 0, 100 and 500, levels 1, 2 and 3 cover
			// [0,100), [100,500) and [500,int.MaxValue). Level numbers are assigned here and are
			// not read from JSON.
			levels[i].maxRating = i == levels.Count -1 ? int.MaxValue : levels[i+1].minRating;
			levels[i].level = i+1;
		}
		
		json.Get("PREMIUM_SPEED_BONUS", ref PREMIUM_SPEED_BONUS );
		json.Get("PREMIUM_RESOURCE_BONUS", ref PREMIUM_RESOURCE_BONUS );
		
		json.Get( "NANITE_VALUE_METAL", ref NANITE_VALUE_METAL );
		json.Get( "NANITE_VALUE_GAS", ref NANITE_VALUE_GAS );
		json.Get( "NANITE_VALUE_CRYSTAL", ref NANITE_VALUE_CRYSTAL );
		
		json.Get( "STORAGE_BASE_METAL", ref STORAGE_BASE_METAL );
		json.Get( "STORAGE_BASE_GAS", ref STORAGE_BASE_GAS );
		json.Get( "STORAGE_BASE_CRYSTAL", ref STORAGE_BASE_CRYSTAL );
		json.Get( "STORAGE_BASE_NANITES", ref STORAGE_BASE_NANITES );
		
		json.Get( "SCAN_BASE_CRYSTAL", ref SCAN_BASE_CRYSTAL );
		json.Get( "SCAN_BASE_ACCURACY", ref SCAN_BASE_ACCURACY );
		
		json.Get( "NANITES_PER_SECOND", ref NANITES_PER_SECOND );
		
		json.Get( "GALAXY_WIDTH", ref GALAXY_WIDTH );
		json.Get( "GALAXY_HEIGHT", ref GALAXY_HEIGHT );
		json.Get( "DEFAULT_GAS_PRODUCTION", ref DEFAULT_GAS_PRODUCTION );

		json.Get( "DEFAULT_METAL_PRODUCTION", ref DEFAULT_METAL_PRODUCTION );
		json.Get( "DEFAULT_CRYSTAL_PRODUCTION", ref DEFAULT_CRYSTAL_PRODUCTION );
		json.Get( "DEFAULT_NANITE_PRODUCTION", ref DEFAULT_NANITE_PRODUCTION );
		
		json.Get("PROTECTION_PEROID", ref PROTECTION_PEROID);
		json.Get("SHIELD_COOLDOWN", ref SHIELD_COOLDOWN);
		json.Get("DEFAULT_FLEET_COUNT", ref DEFAULT_FLEET_COUNT);
		json.Get("EventCountdownDuration", ref EventCountdownDuration);
		
		json.Get<ResourceCollection>("facebookReward", ref facebookReward);

		json.Get( "ALLIANCE_BONUS_HUNDRED", ref ALLIANCE_BONUS_HUNDRED);
		json.Get( "ALLIANCE_BONUS_CAP", ref ALLIANCE_BONUS_CAP);

		json.Get( "SHIELD_HOLIDAY_DURATION", ref SHIELD_HOLIDAY_DURATION );
		json.Get( "SHIELD_HOLIDAY_RECHARGE", ref SHIELD_HOLIDAY_RECHARGE );
		json.Get( "SHIELD_HOLIDAY_NANITES", ref SHIELD_HOLIDAY_NANITES );
		
		// _leagues is emptied first, so leagues read from JSON replace the default table instead
		// of adding to it.
		_leagues.Clear();
		json.Get( "leagues", ref _leagues );
		
		json.Get( "leagueSize", ref _leagueSize );
		
		// Replaces the build-cap list outright instead of clearing and filling the existing one.
		maxBuildAmounts = Ship.ParseListFromJSON("maxBuildAmounts", json);

		pvpMessage = json.GetString("pvpMessage", "Active PvP Leaderboard");
		PvPLeaderboardActive = json.GetBool("PvPLeaderboardActive", false);

		// The current values are passed as fallbacks, so missing keys leave these commander
		// settings as they were.
		CommanderAttackLevelBonus = json.GetInt("CommanderAttackLevelBonus", CommanderAttackLevelBonus);
		CommanderDefenseLevelBonus = json.GetInt("CommanderDefenseLevelBonus", CommanderDefenseLevelBonus);
		CommanderLevelRange = json.GetFloat("CommanderLevelRange", CommanderLevelRange);
		
		_medalExp.Clear();
		json.Get( "medalExp", ref _medalExp);

		eventDescriptions.Clear();
		// A null result from GetDictionary becomes an empty dictionary, so GetEventDescription can
		// always call ContainsKey.
		eventDescriptions = json.GetDictionary("eventDescriptions") ?? new Dictionary<string, string>();

		// Each reward table is reset to seven zeros before reading, so values from an earlier load
		// never carry over.
		eventRewardsNormal = new List<int> {0, 0, 0, 0, 0, 0, 0};
		json.Get( "eventRewardsNormal", ref eventRewardsNormal);

		eventRewardsSilver = new List<int> {0, 0, 0, 0, 0, 0, 0};
		json.Get( "eventRewardsSilver", ref eventRewardsSilver);

		// Stored after everything is read so that the constructor can rebuild the same state on
		// the next launch. OnUpdate fires only after this.
		cache = json.ToString();
		RaiseUpdateEvent();
	}
	
	public List<Announcement> GetAnnouncements()
	{
		return announcements;
	}
	
	public List<InventoryItem> GetInventoryItems()
	{
		return inventoryItems;
	}
	
	public List<Shield> GetShields()
	{
		return shields;
	}
	
	/// <summary>
	/// Days past the end of the list reuse the last reward. For example, day 10 with seven entries
	/// returns the seventh.
	/// </summary>
	public ResourceCollection GetDailyReward( int day )
	{
		return dailyRewards.Count > day ? dailyRewards[day] : dailyRewards[dailyRewards.Count-1];
	}
	
	/// <summary>
	/// Finds the band whose half-open range contains the rating. A rating below the lowest
	/// minRating returns null.
	/// </summary>
	public RatingLevel GetLevel( long rating )
	{
		return levels.Find( delegate(RatingLevel obj) {
			return obj.minRating <= rating && obj.maxRating > rating;
		});
	}

	/// <summary>
	/// id is used as a list position and is not compared with Mission.id. An id past the end
	/// returns null.
	/// </summary>
	public Mission GetMission( int id )
	{
		return missions.Count > id ? missions[id] : null;
	}

	/// <summary>
	/// Picks the smallest nanite pack, checked from small up to huge, that covers the needed
	/// nanites, and otherwise returns massive. For example, needing 300 when small gives 100 and
	/// medium gives 500 returns medium. Other purchase types are never considered.
	/// </summary>
	public SpacePurchase GetMiniumPurchase( ResourceCollection resources )
	{
		if( Get( SpacePurchase.Type.small_nanites).resources.nanites >= resources.nanites ) {
			return Get( SpacePurchase.Type.small_nanites);
		} else if( Get (SpacePurchase.Type.medium_nanites).resources.nanites >= resources.nanites ) {
			return Get ( SpacePurchase.Type.medium_nanites);
		} else if( Get ( SpacePurchase.Type.large_nanites).resources.nanites >= resources.nanites ) {
			return Get ( SpacePurchase.Type.large_nanites);
		} else if( Get ( SpacePurchase.Type.huge_nanites).resources.nanites >= resources.nanites ) {
			return Get ( SpacePurchase.Type.huge_nanites);
		} else {
			return Get ( SpacePurchase.Type.massive_nanites );
		}
	}

	/// <summary>
	/// Linear search that returns the first definition of that type, or null when none was loaded.
	/// The three overloads below work the same way.
	/// </summary>
	public ShipInfo Get( Ship.Type type )
	{
		return ships.Find( delegate(ShipInfo obj) {
			return obj.type == type ;
		});
	}
	
	public BuildingInfo Get ( Building.Type type ) 
	{
		return buildings.Find( delegate(BuildingInfo obj) {
			return obj.type == type ;
		});
	}
	
	public ResearchInfo Get ( Research.Type type ) 
	{
		return research.Find( delegate(ResearchInfo obj) {
			return obj.type == type ;
		});
	}
	
	public SpacePurchase Get ( SpacePurchase.Type type ) 
	{
		return purchases.Find( delegate(SpacePurchase obj) {
			return obj.type == type ;
		});
	}

	/// <summary>
	/// The null check avoids invoking the event when it has no subscribers.
	/// </summary>
	private void RaiseUpdateEvent(){
		if( OnUpdate != null ) OnUpdate();
	}
}

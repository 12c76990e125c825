using System;

/// Entity class representing a user.
///	@ingroup SpaceClientEntities
public class User : IJSONEntity
{
	/// @ingroup StaticValue
	public static readonly StringID USER_SYSTEM = new StringID("system"); // Universe system
  	
	/// @ingroup StaticValue
	public static readonly StringID USER_EMPIRE = new StringID("empire"); // NPC Empire
  	
	/// @ingroup StaticValue
	public static readonly StringID USER_PIRATES = new StringID("pirates"); // NPC Pirates
  	
	/// @ingroup StaticValue
	public static readonly StringID USER_MISSION = new StringID("mission");
  	
	/// @ingroup StaticValue
	public static readonly StringID USER_EVENT = new StringID("event");
  	
	/// @ingroup StaticValue
	public static readonly StringID USER_WAR_EVENT_EMPIRE = new StringID("wareventempire");
  	
	/// @ingroup StaticValue
	public static readonly StringID USER_WAR_EVENT_PIRATES = new StringID("wareventpirates");

	/// @ingroup StaticValue
	public static readonly StringID USER_ASTEROID = new StringID("asteroids"); // NPC Asteroid

	/// @ingroup StaticValue
	public static readonly StringID USER_NEBULA = new StringID("nebula"); // NPC Nebula

	/// @ingroup StaticValue
	public static readonly StringID USER_DEBRIS = new StringID("debris"); // NPC Debris
	
	/// @ingroup StaticValue
	public static readonly StringID USER_STAR = new StringID("star");

	/// @ingroup StaticValue
	public static readonly StringID USER_SWARM = new StringID("swarm"); // NPC SWARM
	
	/// The privilege of a moderator.
	public const int USER_PRIVILEGE_MODERATOR = 3;

	/// The privilege of an advisor
	public const int USER_PRIVILEGE_ADVISOR = 2;

	/// The privilege of an admin.
	public const int USER_PRIVILEGE_ADMIN = 4;
	
	/// @ingroup Value
	/// User id, required.
	public			StringID		_id;
	
	/// @ingroup Value
	/// Username, required.
	public			string			username;
	
	/// @ingroup Value
	/// Mail box, optional.
	public			MailBox			mailBox		= new MailBox();
	
	/// @ingroup Value
	/// User account, required.
	public			Account			account		= new Account();

	/// @ingroup Value
	/// Date added.
	public			MongoDate		dateAdded	= new MongoDate();
	
	/// <summary>
	/// Kept private and exposed through primaryPlanet. Set from "planet", with a missing value
	/// giving an empty-string StringID.
	/// </summary>
	private	StringID		planet;
	public	int				tutorialStage;
	public	bool			tutorialCompleted;
	public	bool			dailyReward;
	public	int				consecutiveDays;
	public	string			facebookID;
	public	string			email;
	public	int				privilege;
	
	/// <summary>
	/// Looked up in the codex by tutorialStage on every read.
	/// </summary>
	public Mission mission {
		get { return Codex.instance.GetMission(tutorialStage); }
	}
	public StringID primaryPlanet {
		get { return planet; }
	}
	
	/// <summary>
	/// Covers the system, NPC faction, mission and event accounts. Resource owners such as
	/// asteroids are covered by IsResource instead.
	/// </summary>
	public static bool IsNPC(StringID username)
	{
		if (username == USER_SYSTEM     ) return true;
		if (username == USER_EMPIRE     ) return true;
		if (username == USER_PIRATES    ) return true;
		if (username == USER_MISSION    ) return true;
		if (username == USER_EVENT      ) return true;
		if (username == USER_WAR_EVENT_EMPIRE ) return true;
		if (username == USER_WAR_EVENT_PIRATES) return true;
		return false;
	}
	
	public static bool IsResource(StringID username)
	{
		if (username == USER_ASTEROID) return true;
		if (username == USER_NEBULA  ) return true;
		if (username == USER_DEBRIS  ) return true;
		if (username == USER_STAR    ) return true;
		if (username == USER_SWARM   ) return true;
		return false;
	}
	
	/// ingroup PopulateMethod
	public void	PopulateFromJSON(JSONWrapper json)
	{
		_id = new StringID(json.GetString("_id",       String.Empty));
		
		json.Get<MongoDate>("dateAdded", ref dateAdded);
		json.Get("username",  ref username);
		planet = new StringID(json.GetString("planet", String.Empty));
		json.Get<MailBox>("mailBox", ref mailBox);
		// Reset before parsing, so a reply without "account" leaves a fresh Account instead of the
		// old one.
		account = new Account();
		json.Get<Account>("account", ref this.account);
		
		// The JSON key is "tutorial", not "tutorialStage".
		json.Get("tutorial",  		 ref tutorialStage);
		json.Get("tutorialCompleted",ref tutorialCompleted);
		json.Get("dailyReward",  	 ref dailyReward);
		json.Get("consecutiveDays",  ref consecutiveDays);
		json.Get("facebookID",  	 ref facebookID);
		json.Get("email",       	 ref email);
		json.Get("privilege",       ref privilege);
	}
	
	/// Returns wether the user is a moderator.
	public bool IsModerator()
	{
		// This is an exact match, so USER_PRIVILEGE_ADMIN (4) does not count as a moderator here.
		return privilege == USER_PRIVILEGE_MODERATOR;
	}
	
	public override string ToString ()
	{
		return string.Format ("[User _id:{0}]", _id);
	}
}

/*
 * Parses feed entries. FeedItem reads the shared id, date and type keys, and ChatFeedItem and
 * GenericFeedItem call it first and then read their own message fields.
 */
using UnityEngine;

public class ChatFeedItem : FeedItem {
	public StringID user;
	public int privilege;
	public string message;
	public string icon;

	public override void PopulateFromJSON (JSONWrapper json) {
		base.PopulateFromJSON(json);

		json.Get("m", ref message);
		json.Get("privilege", ref privilege);
		// A missing user becomes an empty StringID, while a missing icon stays null.
		user = new StringID( json.GetString("user",string.Empty ));
		icon = json.GetString("icon",null);
	}
}

public class FeedItem : IJSONEntity {
	public string type;
	public MongoID _id = new MongoID();
	public MongoDate dateAdded = new MongoDate();

	public virtual void PopulateFromJSON (JSONWrapper json) {
		json.Get<MongoID>("_id",ref _id);
		json.Get<MongoDate>("d",ref dateAdded);
		json.Get("t",ref type);
	}

	/// <summary>
	/// Uses the runtime type name, so a chat entry prints as [FeedItem type:ChatFeedItem].
	/// </summary>
	public override string ToString()
	{
		return string.Format ("[FeedItem type:{0}]", GetType().Name);
	}
}


public class GenericFeedItem : FeedItem {
	/// <summary>
	/// Level values read from the "l" key into level.
	/// </summary>
	public const int LevelNotice = 0;
	public const int LevelWarning = 1;
	public const int LevelAlert = 2;

	public string message;
	public int level;

	public override void PopulateFromJSON (JSONWrapper json) {
		base.PopulateFromJSON(json);
		json.Get("m",ref message);
		json.Get("l",ref level);
	}
}

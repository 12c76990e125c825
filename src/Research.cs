using UnityEngine;

/**
 * A planet's level in one research kind; the level table comes from the Codex.
 */
public class Research : IJSONEntity {

	public enum Type {
		None,
		Mining,
		Weapons,
		Armor,
		Shields,
	}

	public Type type;
	public int level;

	private ResearchInfo info {
		get {
			return Codex.instance.Get(type);
		}
	}

	public Level levelInfo {
		get {
			// Levels above the table are clamped to its last entry; -1 means no level and gives null.
			return level == -1 ? null : info.levels[Mathf.Min(level, info.levels.Count - 1)];
		}
	}

	public Level nextLevelInfo {
		get {
			// Null at the maximum level.
			return level == info.maxLevel ? null : info.levels[level + 1];
		}
	}

	public void PopulateFromJSON( JSONWrapper json ) {
		type = json.GetEnum( "t", Type.None );
		json.Get( "l", ref level );
	}
}

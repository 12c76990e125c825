/*
 * Holds commander experience parsed from JSON and turns experience into levels on a power curve
 * whose exponent is Codex's CommanderLevelRange. Those levels feed the attack and defense bonuses.
 */
using UnityEngine;
public class Commander : IJSONEncodable, IJSONEntity {
	public int attackExp { get; set; }
	public int defenseExp { get; set; }
	public int active { get; set; }
	public int totalExp { get; set; }
	public int availiableExp { get; set; }

	/// <summary>
	/// Kept verbatim, so ConvertToJSON returns what was received rather than the current property
	/// values.
	/// </summary>
	private string originalJson = string.Empty;
	public void PopulateFromJSON (JSONWrapper json) {
		originalJson = json.ConvertToJSON ();
		// Each key is read with the current value as its fallback.
		attackExp = json.GetInt ("attackExp", attackExp );
		defenseExp = json.GetInt ("defenseExp", defenseExp );
		active = json.GetInt ("active", active );
		totalExp = json.GetInt ("totalExp", totalExp );
		availiableExp = json.GetInt ("availiableExp", availiableExp );
	}

	public string ConvertToJSON () {
		return originalJson;
	}

	/// <summary>
	/// The level is the floor of the CommanderLevelRange-th root of exp. With a range of 2, 50 exp
	/// is level 7.
	/// </summary>
	public static int GetLevelFromExp(int exp) {
		return Mathf.FloorToInt(Mathf.Pow(exp, 1f / Codex.instance.CommanderLevelRange));
	}

	/// <summary>
	/// Gives the fraction of the way from this level's threshold to the next. With a range of 2,
	/// exp 50 lies between 49 and 64, giving 1/15, about 0.067.
	/// </summary>
	public static float GetProgressForExp(int exp) {
		int level = GetLevelFromExp(exp);
		int from = GetExpForLevel(level);
		int next = GetExpForLevel(level + 1);
		return ((float)exp - (float)from) / ((float)next - (float)from);
	}

	public static int GetExpForLevel(int level) {
		return Mathf.FloorToInt( Mathf.Pow(level, Codex.instance.CommanderLevelRange));
	}
	
	public int AttackLevel() {
		return Mathf.FloorToInt( Mathf.Pow(attackExp, 1f / Codex.instance.CommanderLevelRange));
	}

	public int DefenseLevel() {
		return Mathf.FloorToInt( Mathf.Pow(defenseExp, 1f / Codex.instance.CommanderLevelRange));
	}

	/// <summary>
	/// The bonus is linear in level: level 7 with a per-level bonus of 3 gives 21.
	/// </summary>
	public int AttackBonus() {
		return AttackLevel() * Codex.instance.CommanderAttackLevelBonus;
	}

	public int DefenseBonus() {
		return DefenseLevel() * Codex.instance.CommanderDefenseLevelBonus;
	}
}

/*
 * Holds the exchanges of one battle step, split into your attacks and enemy attacks, and prints
 * them as two headed blocks with one exchange per line.
 */
using System.Collections.Generic;

public class BattleTick
{
	public List<BattleExchange> yourAttacks = new List<BattleExchange>();
	public List<BattleExchange> enemyAttacks = new List<BattleExchange>();

	public override string ToString ()
	{
		var result = string.Empty;

		result += "Your attacks:\n";
		yourAttacks.ForEach(obj => result += obj + "\n");

		result += "Enemy attacks:\n";
		enemyAttacks.ForEach(obj => result += obj + "\n");

		return result;
	}
}

/*
 * Context-menu simulation of a battle tick by tick: start is stored as-is as the first entry, and
 * each later TickResult takes ships, counts and leftover damage from the one before.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class fightTest : MonoBehaviour
{
	public TickResult start;

	public int ticks = 10;

	public List<TickResult> results = new List<TickResult>();

	[ContextMenu("Battle")]
	private void Battle()
	{
		results.Clear();
		results.Add(start);
		// With ticks at 1 or less, the list holds only start.
		for (int i = 1; i < ticks; i++)
		{
			TickResult previous = results[i - 1];
			TickResult next = new TickResult();
			next.attacker = previous.attacker;
			next.defender = previous.defender;
			next.damageCarriedOver = previous.damageRemainingAfterShields;
			next.defendingAmount = previous.defendingAmount;
			next.attackingAmount = previous.attackingAmount;
			next.Battle();
			results.Add(next);
		}
	}
}

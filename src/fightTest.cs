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
	private void Sort()
	{
		results.Clear();
		results.Add(start);
		for (int i = 1; i < ticks; i++)
		{
			TickResult tickResult = results[i - 1];
			TickResult tickResult2 = new TickResult();
			tickResult2.attacker = tickResult.attacker;
			tickResult2.defender = tickResult.defender;
			// Leftover damage past shields becomes the next tick's carry, so partial hits add up
			// across ticks.
			tickResult2.damageCarriedOver = tickResult.damageRemainingAfterShields;
			tickResult2.defendingAmount = tickResult.defendingAmount;
			tickResult2.attackingAmount = tickResult.attackingAmount;
			tickResult2.Battle();
			results.Add(tickResult2);
		}
	}
}

/*
 * Resolves one combat tick: the attackers' combined damage destroys whole defenders, each costing
 * hull plus shield. Kills are capped by the defenders left and, outside multiTargetMode, by the
 * attacker count. Leftover damage that gets past one more shield joins the carried damage.
 */
using System;
using UnityEngine;

[Serializable]
public class TickResult
{
	public ShipInfo defender;

	public ShipInfo attacker;

	public int defendingAmount;

	public int attackingAmount;

	public bool multiTargetMode;

	public int totalDamage;

	public int totalHealth;

	public int killed;

	public int killsCarried;

	public int damageCarriedOver;

	public int damageRemaining;

	public int damageRemainingAfterShields;

	public void Battle()
	{
		totalDamage = attackingAmount * attacker.attack;
		int healthPerShip = defender.hull + defender.shield;
		totalHealth = defendingAmount * healthPerShip;
		killed = Mathf.Min(Mathf.FloorToInt((float)totalDamage / healthPerShip), defendingAmount);
		if (!multiTargetMode)
		{
			killed = Mathf.Min(killed, attackingAmount);
		}
		// Example: 3 attackers at 7 deal 21; defenders with hull 4 and shield 2 cost 6 each, so 3
		// die, 3 remains and 1 gets past shields.
		damageRemaining = totalDamage - killed * healthPerShip;
		damageRemainingAfterShields = Mathf.Max(damageRemaining - defender.shield, 0);
		if (killed == defendingAmount)
		{
			damageRemainingAfterShields = 0;
		}
		damageRemainingAfterShields += damageCarriedOver;
		// Carried damage can finish one more surviving ship per tick, and only one, even when the
		// carry covers several hulls.
		if (killed < defendingAmount && damageRemainingAfterShields >= defender.hull)
		{
			damageRemainingAfterShields -= defender.hull;
			killed++;
			killsCarried++;
		}
		defendingAmount -= Mathf.FloorToInt(killed);
	}
}

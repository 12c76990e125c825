/*
 * Turns a battle report into rounds of attack exchanges, either by replaying its recorded items
 * (Read) or by simulating combat from the fleets and bonuses (Process), and checks results against
 * each other or the report's loss lists. Process runs rounds in which ProcessShips fires the enemy
 * side and then yours, with GetNearestShip picking targets, and only afterwards commits losses
 * into ShipBattleInfo state. Both paths fill totalPercentKilled as a running share of a side's
 * starting rating lost. The checks only log mismatches through Debug and return.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;


public static class BattleEventProcessor {

    /// <summary>
    /// Upper bound on simulated rounds in Process; the loop stops sooner once a side has nothing
    /// left.
    /// </summary>
    private static int TICKS = 25;
    /// <summary>
    /// Base and scale of speedMulti in ProcessShips, giving 1.8 when attacker and defender speeds
    /// match and 0.9 when they differ by 100.
    /// </summary>
    private static float SPEED_MULTI = 0.9f;

    /// <summary>
    /// Builds one tick per report item, each holding a single exchange, so the list length equals
    /// report.items.Count. Starting ratings are summed per side as rating times amount, and each
    /// exchange adds killed times the defender's rating to the losing side's running loss.
    /// </summary>
    public static List<BattleTick> Read(BattleReport report) {
		var list = new List<BattleTick>();
        var totalPlayerShipRating = 0;
	    var totalPlayerLostSoFar = 0;

        report.yourShips.ForEach(obj => totalPlayerShipRating += obj.info.rating * obj.amount);

        var totalEnemyShipRating = 0;
	    var totalEnemyLostSoFar = 0;
        report.enemyShips.ForEach(obj => totalEnemyShipRating += obj.info.rating * obj.amount);
	    var tickData = new BattleTick();

		foreach (var item in report.items) {
		    var exchange = new BattleExchange {
		        attacker = new Ship {type = item.attacker, amount = item.attackerAmount},
		        defender = new Ship {type = item.defender, amount = item.defenderAmount},
		        killed = item.killed,
		        percentKilled = (float) item.killed/(float) item.defenderAmount
		    };
		    Debug.Log("Turn:" + item.turn + " I'm attacker:" + report.YouWereAttacker + "E:" + (string)report.enemy);
			// Items with turn F while you attacked, or P while you defended, count as your attacks
			// on the enemy; every other item counts as an enemy attack on you.
			if ((item.turn == "F" && report.YouWereAttacker) || (item.turn == "P" && !report.YouWereAttacker)) {
				totalEnemyLostSoFar += (exchange.killed * exchange.defender.info.rating);
                // Example: an enemy starting rating of 200 with 4 defenders of rating 10 killed so
                // far gives 40 / 200 = 0.2.
                exchange.totalPercentKilled = (float)totalEnemyLostSoFar / (float)totalEnemyShipRating;
                tickData.yourAttacks.Add(exchange);
			} else {
				totalPlayerLostSoFar += exchange.killed * exchange.defender.info.rating;
                exchange.totalPercentKilled = (float)totalPlayerLostSoFar / (float)totalPlayerShipRating;
				tickData.enemyAttacks.Add(exchange);
			}

            list.Add(tickData);
            // A fresh tick per item keeps each list entry holding only its own exchange.
            tickData = new BattleTick();
        }

        return list;
    }


    /// <summary>
    /// Compares two tick lists pair by pair, logging the first difference and returning at once.
    /// Tick counts and both per-side exchange counts are compared, but only the enemyAttacks
    /// exchanges are compared field by field.
    /// </summary>
    public static void ComapreReports(List<BattleTick> battleTicks, List<BattleTick> result) {
        if (battleTicks.Count != result.Count) {
            Debug.LogError("Different lengths " + battleTicks.Count + ":" + result.Count);
            return;
        }

        for (var i = 0; i < battleTicks.Count; i++) {
            var a = battleTicks[i];
            var b = result[i];

            if (a.enemyAttacks.Count != b.enemyAttacks.Count) {
                Debug.LogError("Different enemy counts " + a.enemyAttacks.Count + ":" + b.enemyAttacks.Count);
                return;
            }
            if (a.yourAttacks.Count != b.yourAttacks.Count) {
                Debug.LogError("Different player counts " + a.yourAttacks.Count + ":" + b.yourAttacks.Count);
                return;
            }

            for (var j = 0; j < a.enemyAttacks.Count; j++) {
                var aA = a.enemyAttacks[j];
                var bA = b.enemyAttacks[j];
                if (!CompareExchanges(aA, bA)) {
                    return;
                }

            }
        }
    }

    /// <summary>
    /// Checks fields in a fixed order and logs only the first mismatch; the two percentages are
    /// compared approximately rather than exactly.
    /// </summary>
    public static bool CompareExchanges(BattleExchange a, BattleExchange b) {
        if (a.attacker.type != b.attacker.type) {
            Debug.LogError("Different enemy attacker types");
            return false;
        }
        if (a.defender.type != b.defender.type) {
            Debug.LogError("Different enemy defener types");
            return false;
        }
        if (a.attacker.amount != b.attacker.amount) {
            Debug.LogError("Different enemy attacker amount");
            return false;
        }
        if (a.defender.amount != b.defender.amount) {
            Debug.LogError("Different enemy defener amount");
            return false;
        }
        if (a.killed != b.killed) {
            Debug.LogError("Different killed");
            return false;
        }
        if (!a.totalPercentKilled.Approximately(b.totalPercentKilled)) {
            Debug.LogError("Different total killed total %");
            return false;
        }
        if (!a.percentKilled.Approximately(b.percentKilled)) {
            Debug.LogError("Different killed total %");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Simulates the battle from the report's fleets and bonuses. Each ShipBattleInfo wraps one
    /// report entry and carries its committed losses and leftover damage from round to round.
    /// </summary>
    public static List<BattleTick> Process(BattleReport report) {
        var yourShips = new List<ShipBattleInfo>();
        var enemyShips = new List<ShipBattleInfo>();
	    
		report.yourShips.ForEach(obj => yourShips.Add(new ShipBattleInfo { ship = obj } ) );
        report.enemyShips.ForEach(obj => enemyShips.Add(new ShipBattleInfo { ship = obj } ) );

        var totalPlayerShipRating = 0;
        var totalPlayerLostSoFar = 0;
        yourShips.ForEach(obj => totalPlayerShipRating += obj.ship.info.rating * obj.ship.amount);

        var totalEnemyShipRating = 0;
        var totalEnemyLostSoFar = 0;
        enemyShips.ForEach(obj => totalEnemyShipRating += obj.ship.info.rating * obj.ship.amount);

	    var ticks = new List<BattleTick>();

        // Each round the enemy fires first and then your side, and losses are committed to lost
        // only after both passes.
        for (var i = 0; i < TICKS; i++) {
            var enemyAttacks = ProcessShips(enemyShips, yourShips, report.enemyAttackBonus, report.yourArmorBonus, report.yourShieldBonus);
            // Clearing tmpLost before the return fire means your ships shoot with their strength
            // from before this round's hits, so the exchange is simultaneous; within one pass,
            // tmpLost stops later attackers from aiming at ships already killed.
            yourShips.ForEach(obj => obj.tmpLost = 0);
            var yourAttacks = ProcessShips(yourShips, enemyShips, report.yourAttackBonus, report.enemyArmorBonus, report.enemyShieldBonus);
            enemyShips.ForEach(obj => obj.tmpLost = 0);

            foreach (var exchange in enemyAttacks) {
                // Find returns the first entry with the defender's type, so losses are booked to
                // that entry.
                var info = yourShips.Find(obj => obj.ship.type == exchange.defender.type);
                info.lost += exchange.killed;
                totalPlayerLostSoFar += exchange.killed * exchange.defender.info.rating;
                exchange.totalPercentKilled = (float)totalPlayerLostSoFar / (float)totalPlayerShipRating;
            }
            foreach (var exchange in yourAttacks) {
                var info = enemyShips.Find(obj => obj.ship.type == exchange.defender.type);
                info.lost += exchange.killed;
                totalEnemyLostSoFar += exchange.killed * exchange.defender.info.rating;
                exchange.totalPercentKilled = (float)totalEnemyLostSoFar / (float)totalEnemyShipRating;
            }
            
            ticks.Add(new BattleTick { enemyAttacks = enemyAttacks, yourAttacks = yourAttacks });

	        // True once one side is wiped out; the loop then stops.
	        var battleOver = enemyShips.TrueForAll(obj => obj.remaining <= 0);
			// TrueForAll is true on an empty list, so a side with no entries ends the battle after
			// the first round.
			if (!battleOver) {
				battleOver = yourShips.TrueForAll(obj => obj.remaining <= 0);
				
			}
            if (battleOver) {
                break;
            }

        }
        return ticks;
    }

    /// <summary>
    /// Totals kills per ship type from the ticks and compares them with the report's lost lists.
    /// Each mismatch logs a warning and clears isValid, but checking goes on so every type is
    /// printed.
    /// </summary>
    public static bool Validate(List<BattleTick> result, BattleReport report) {
	    var isValid = true;

		Debug.Log("========= REPORT =========");
		result.ForEach(obj => Debug.Log(obj));

	    Debug.Log("--------- VALIDATE --------");

	    var calculatedEnemyLost = new List<Ship>();
	    var calculatedYourLost = new List<Ship>();

	    // Seeding every known type with zero lets the tally below look up any defender type.
	    foreach (var info in ShipInfo.GetList()) {
	        calculatedEnemyLost.Add(new Ship {type= info.type, amount = 0});
	        calculatedYourLost.Add(new Ship { type = info.type, amount = 0 });
	    }

	    result.ForEach(tick => {
	        tick.yourAttacks.ForEach(exchange => 
                calculatedEnemyLost.Find(obj => obj.type == exchange.defender.type).amount += exchange.killed
            );
            tick.enemyAttacks.ForEach(exchange =>
                calculatedYourLost.Find(obj => obj.type == exchange.defender.type).amount += exchange.killed
            );
	    });

		Debug.Log("\t\tEnemy ships:");
	    foreach (var ship in report.enemyShipsLost) {
	        Debug.Log(ship.type + " c:" + calculatedEnemyLost.Find(obj => obj.type == ship.type).amount + " r:" + ship.amount);
	        if (calculatedEnemyLost.Find(obj => obj.type == ship.type).amount != ship.amount) {
	            Debug.LogWarning("--- VALIDATION FAILED ---");
	            isValid = false;
	        }
	    }
		Debug.Log("\t\tYour ships:");

		foreach (var ship in report.yourShipsLost) {
			Debug.Log(ship.type + " c:" + calculatedYourLost.Find(obj => obj.type == ship.type).amount + " r:" + ship.amount);
			if (calculatedYourLost.Find(obj => obj.type == ship.type).amount != ship.amount) {
				Debug.LogWarning("--- VALIDATION FAILED ---");
				isValid = false;
			}
		}

		return isValid;
    }

	/// <summary>
	/// Working state for one fleet entry: lost holds losses committed across rounds, tmpLost counts
	/// kills within the current pass, and damage stores partial damage below one ship's hit points
	/// for later attacks.
	/// </summary>
	private class ShipBattleInfo {
	    public Ship ship;
	    public float damage;
	    public int lost;
	    public int tmpLost;

	    public int remaining { get { return ship.amount - lost - tmpLost; } }
	}

    /// <summary>
    /// Runs one firing pass: each living attacker entry picks a target and turns its attack into
    /// whole kills, adding them to the target's tmpLost so later attackers in the same pass see
    /// fewer ships.
    /// </summary>
    private static List<BattleExchange> ProcessShips(List<ShipBattleInfo> attackers, List<ShipBattleInfo> enemyShips, float attackBonus, float armorBonus, float shieldBonus) {
        var exchanges = new List<BattleExchange>();

        foreach (var attackerInfo in attackers) {
			if (attackerInfo.remaining <= 0) {
				continue;
			}
            var defenderInfo = GetNearestShip(attackerInfo, enemyShips);
            if (defenderInfo == null) {
                continue;
            }
            var remainingDef = defenderInfo.remaining;

            // Hit points per defending ship are hull and shield, each scaled by its bonus.
            var hull = defenderInfo.ship.info.hull * armorBonus;
            var shield = defenderInfo.ship.info.shield * shieldBonus;
            var totalHp = hull + shield;
            var defSpeed = defenderInfo.ship.info.speed;
            var attackSpeed = attackerInfo.ship.info.targetSpeed;
            var speedDeltaAttacker = Mathf.Abs(defSpeed - attackSpeed);
			// Example: equal speeds give percentEffective 1 and speedMulti 1.8; a gap of 100 gives
			// 0 and 0.9.
			var percentEffective = (100 - speedDeltaAttacker) / (100);
			var speedMulti = (percentEffective * SPEED_MULTI + SPEED_MULTI);

            // Each attacking ship can engage info.targets defenders, capped at how many defenders
            // remain.
            var totalTargetPossible = attackerInfo.ship.info.targets * attackerInfo.remaining;
			totalTargetPossible = totalTargetPossible > remainingDef ? remainingDef : totalTargetPossible;
            var damage = attackerInfo.ship.info.attack * attackerInfo.remaining * attackBonus * speedMulti;

			// Damage is capped at what would destroy every remaining defender, then at what the
			// engageable targets can absorb.
			var maxTotalDamageCanDoToDefenders = totalHp * remainingDef;
			damage = damage > maxTotalDamageCanDoToDefenders ? maxTotalDamageCanDoToDefenders : damage;
			damage = damage > maxTotalDamageCanDoToDefenders ? maxTotalDamageCanDoToDefenders : damage;
			damage = damage > totalTargetPossible * totalHp ? totalTargetPossible * totalHp : damage;
            // Example: totalHp 10 and damage 37 give 3 kills and 7 left over; with 5 already
            // stored the pool reaches 12, adding one more kill and leaving 2.
            var killed = Mathf.FloorToInt(damage / totalHp);
            var overkill = damage - killed * totalHp;
            defenderInfo.damage += overkill;
            var shipsOverLevel = Mathf.FloorToInt(defenderInfo.damage / totalHp);
            killed += shipsOverLevel;
            defenderInfo.damage -= (shipsOverLevel * totalHp);
            defenderInfo.tmpLost += killed;
							
            // The defender amount is recorded as the count before this attack, because remaining
            // already subtracts these kills through tmpLost.
            var exch = new BattleExchange {
                killed = killed,
                percentKilled = killed == 0 ? 0 : (float)killed / (float)remainingDef,
                attacker = new Ship{amount=attackerInfo.remaining, type = attackerInfo.ship.type}, 
                defender = new Ship{amount=defenderInfo.remaining + killed, type=defenderInfo.ship.type}
            };
            exchanges.Add(exch);
        }
        return exchanges;
    }
	
    /// <summary>
    /// Picks the living defender whose speed is closest to the attacker's targetSpeed. Non-Military
    /// entries get 2000 added to the gap, which ranks them behind a Military entry unless the gaps
    /// differ by 2000 or more; ties keep the earlier entry, and null is returned when none is
    /// alive.
    /// </summary>
    private static ShipBattleInfo GetNearestShip(ShipBattleInfo attacker, List<ShipBattleInfo> defenders) {
        ShipBattleInfo nearest = null;
        var smallestSpeedDelta = float.MaxValue;

        foreach (var defender in defenders) {
            if (defender.remaining <= 0) {
                continue;
            }
            if (nearest == null) {
                nearest = defender;
                smallestSpeedDelta = Mathf.Abs(attacker.ship.info.targetSpeed - defender.ship.info.speed);
                if (defender.ship.info.catagory != ShipInfo.Catagory.Military) {
                    smallestSpeedDelta += 2000;
                }
                continue;
            }
            var speedDelta = Mathf.Abs(attacker.ship.info.targetSpeed - defender.ship.info.speed);
            if (defender.ship.info.catagory != ShipInfo.Catagory.Military) {
                speedDelta += 2000;
            }
            if (speedDelta < smallestSpeedDelta) {
                smallestSpeedDelta = speedDelta;
                nearest = defender;
            }
        }

        return nearest;
    }

}

/// <summary>
/// One attacker entry firing on one defender entry: both amounts at the moment of the attack, ships
/// killed, the share of the defender entry killed, and the defending side's cumulative share of
/// starting rating lost.
/// </summary>
public class BattleExchange {
    public Ship attacker;
    public Ship defender;
    public int killed;
    public float percentKilled;
    public float totalPercentKilled;

    public override string ToString() {
        return string.Format("[BattleEventProcessor attacker(" + attacker.amount.ThousandSeperate() + "):{0} defender(" + defender.amount.ThousandSeperate() + "):{1} killed:{2} PC:" + percentKilled + " TPC:" + totalPercentKilled + "]", attacker.type, defender.type, killed);
    }
}

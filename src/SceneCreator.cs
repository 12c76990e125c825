/*
 * Builds one exchange's scene from the shared model cache. It clears weapons, takes free models of
 * the defender and attacker types up to per-type caps, and assigns their side and colour. It marks
 * some defenders for death, then places defenders and attackers in pairs, sets their movement by
 * speed class, and points the battle camera at each pair in turn. It returns the shown models so
 * the battle window can track them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SceneCreator {

	public static List<ShipBattleModel> CreateBattleScene(BattleExchange exchange, List<ShipBattleModel> shipCache, BattleCamera battleCamera, bool isPlayer, Color playerColor, Color enemyColor) {
		WeaponManager.instance.ClearAll();
		
		List<ShipBattleModel> results = new List<ShipBattleModel>();
		Ship.Type defender = exchange.defender.type;
		Ship.Type attacker = exchange.attacker.type;
		ShipBattleModel modelDefender = null;
		ShipBattleModel modelAttacker = null;
		// Shown counts stay between 1 and a cap, and slow types are limited to half the side cap
		// rounded up. With a cap of 26, 500 cruisers show 13 and 3 fighters show 3.
		int defenders = Mathf.Clamp(exchange.defender.amount, 1, Mathf.CeilToInt(ShipBattleModel.IsFastShip(defender) ? BattleWindow.MAX_SHIPS_PER_SIDE : BattleWindow.MAX_SHIPS_PER_SIDE * 0.5f));
		int attackers = Mathf.Clamp(exchange.attacker.amount, 1, Mathf.CeilToInt(ShipBattleModel.IsFastShip(attacker) ? BattleWindow.MAX_SHIPS_PER_SIDE : BattleWindow.MAX_SHIPS_PER_SIDE * 0.5f));
		List<ShipBattleModel> newDefenders = new List<ShipBattleModel>();
		List<ShipBattleModel> newAttackers = new List<ShipBattleModel>();
		// At least half the shown defenders die on screen, but never more than were actually
		// killed. For example, percentKilled 0.2 with 10 shown gives ceil(0.5 × 10) = 5, and the
		// minimum with killed 3 gives 3.
		int deaths = Mathf.CeilToInt(Mathf.Max(exchange.percentKilled, 0.5f) * defenders);
		deaths = Mathf.Min(deaths, exchange.killed);
		for (int i = 0; i < defenders; i++) {
			// A free model is one not currently shown. If no free model of this type is left, the
			// slot is skipped, so fewer ships than the count may appear.
			modelDefender = shipCache.Find(obj => obj.shipType == defender && !obj.IsBattleActive());
			if (modelDefender == null) {
				continue;
			}
			// The first shown defenders, up to the deaths count, are marked. deaths only counts
			// down for models actually shown.
			modelDefender.markedForDeath = deaths > 0;
			// Defenders take the other side's colour, since they belong to the side not attacking.
			modelDefender.SetBattleState(true, isPlayer ? enemyColor : playerColor);
			// Added after SetBattleState, which removes a leftover death timer from an earlier scene.
			if(modelDefender.markedForDeath) {
				modelDefender.gameObject.AddComponent<DeathEffect>();
			}
			newDefenders.Add(modelDefender);
			results.Add(modelDefender);
			modelDefender.target = null;
			modelDefender.isPlayer = !isPlayer;
			deaths--;
		}
		for (int i = 0; i < attackers; i++) {
			modelAttacker = shipCache.Find(obj => obj.shipType == attacker && !obj.IsBattleActive());
			if (modelAttacker == null) {
				continue;
			}
			modelAttacker.markedForDeath = false;
			modelAttacker.SetBattleState(true, isPlayer ? playerColor : enemyColor);
			newAttackers.Add(modelAttacker);
			results.Add(modelAttacker);
			modelAttacker.target = null;
			modelAttacker.isPlayer = isPlayer;
		}
		// Pairs run over the larger side and wrap the smaller one by modulo. With 3 defenders and
		// 7 attackers, defender 0 meets attackers 0, 3 and 6 and is placed again each time. Each
		// pair also resets the camera, so the camera ends on the last pair.
		for (int i = 0; i < Mathf.Max(newDefenders.Count, newAttackers.Count); i++) {
			int defenderIndex = i % newDefenders.Count;
			int attackerIndex = i % newAttackers.Count;
			modelDefender = newDefenders[defenderIndex];
			modelAttacker = newAttackers[attackerIndex];
			ShipPair(modelDefender, modelAttacker);
			BattleCamera.Mode mode = BattleCamera.Mode.FollowAndLook;
			if (!modelAttacker.isFast) {
				mode = BattleCamera.Mode.FarShot;
			}
			battleCamera.SetMode(mode, modelDefender, modelAttacker);
		}
		// The camera's attacker is flagged for sound. SetBattleState clears this flag when the
		// model is later hidden.
		battleCamera.attacker.markedForSound = true;
		return results;
	}

	/// <summary>
	/// Sets the two ships facing each other on the x axis, each 1.3 times their combined avoidance
	/// ranges from the origin. Each is then scattered by up to ±90 on x and ±60 on y and z.
	/// Movement depends on which of the pair are fast.
	/// </summary>
	private static void ShipPair(ShipBattleModel defenderModel, ShipBattleModel attackerModel) {
		var distance = 1.3f * (defenderModel.avoidanceRange + attackerModel.avoidanceRange);
		defenderModel.transform.forward = Vector3.forward;
		attackerModel.transform.forward = -Vector3.forward;
		defenderModel.transform.position = new Vector3(-distance, 0f, 0f);
		attackerModel.transform.position = new Vector3(distance, 0f, 0f);
		defenderModel.transform.position += new Vector3(GetRandomXOffset(), GetRandomYOffset(), GetRandomZOffset());
		attackerModel.transform.position += new Vector3(GetRandomXOffset(), GetRandomYOffset(), GetRandomZOffset());
		// Two fast ships: both positions move 30% toward the origin, and the attacker chases the
		// dodging defender.
		if (defenderModel.isFast && attackerModel.isFast) {
			defenderModel.transform.position *= 0.7f;
			attackerModel.transform.position *= 0.7f;
			attackerModel.transform.LookAt(defenderModel.transform.position);
			defenderModel.SetMovement(ShipBattleModel.MovementType.Dodge);
			attackerModel.target = defenderModel;
			attackerModel.SetMovement(ShipBattleModel.MovementType.Follow);
		} else if (!defenderModel.isFast && attackerModel.isFast) {
			defenderModel.transform.RotateAround(Vector3.up, GetRandomRotation());
			attackerModel.transform.LookAt(defenderModel.transform.position);
			defenderModel.SetMovement(ShipBattleModel.MovementType.Broadside);
			attackerModel.target = defenderModel;
			attackerModel.SetMovement(ShipBattleModel.MovementType.Attack);
		} else if (defenderModel.isFast && !attackerModel.isFast) {
			attackerModel.transform.RotateAround(Vector3.up, GetRandomRotation());
			if (UnityEngine.Random.value > 0.6f) {
				defenderModel.target = attackerModel;
				defenderModel.SetMovement(ShipBattleModel.MovementType.Attack);
			} else {
				defenderModel.SetMovement(ShipBattleModel.MovementType.Fly);
			}
			attackerModel.SetMovement(ShipBattleModel.MovementType.Broadside);
		} else {
			// Two slow ships: both turn slightly and fire broadside.
			defenderModel.transform.RotateAround(Vector3.up, GetRandomRotation());
			attackerModel.transform.RotateAround(Vector3.up, GetRandomRotation());
			defenderModel.SetMovement(ShipBattleModel.MovementType.Broadside);
			attackerModel.SetMovement(ShipBattleModel.MovementType.Broadside);
		}
	}

	public static float GetRandomRotation() {
		// Converts a random angle of up to ±20 degrees to radians for the RotateAround calls
		// above.
		return Mathf.Deg2Rad * UnityEngine.Random.Range(-20f, 20f);
	}

	public static float GetRandomXOffset() {
		return UnityEngine.Random.Range(-15f, 15f) * BattleWindow.SHIP_DISTANCE_SPREAD;
	}

	public static float GetRandomYOffset() {
		return UnityEngine.Random.Range(-10f, 10f) * BattleWindow.SHIP_DISTANCE_SPREAD;
	}

	public static float GetRandomZOffset() {
		return UnityEngine.Random.Range(-10f, 10f) * BattleWindow.SHIP_DISTANCE_SPREAD;
	}
}

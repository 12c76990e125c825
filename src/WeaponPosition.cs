/*
 * Fires a ship's gun at a target through WeaponManager once its reload has elapsed, with per-type
 * burst timing, aim spread and an optional sound object. OnEnable randomizes the timer so guns
 * enabled together are staggered.
 */
using UnityEngine;

public class WeaponPosition : MonoBehaviour {

	public ShipBattleModel ship;
	private float lastFire;
	const float RELOAD = 0.9f;
	int count;
	float reload = RELOAD;

	void Update() {
		lastFire += Time.deltaTime;
	}

	void OnDisable() {
		reload = RELOAD;
		count = 1;
	}

	void OnEnable() {
		lastFire = Random.value * reload;
	}

	/// <summary>
	/// Reload is chosen from count before the timer check, so a Bomber waits 4 s whenever count is
	/// a multiple of 5 and 0.2 s otherwise; count only advances on a shot that fires.
	/// </summary>
	public void Fire(ShipBattleModel target) {
		if (ship.shipType == Ship.Type.Bomber) {
			reload = count % 5 == 0 ? 4 : 0.2f;
		}
		if (ship.shipType == Ship.Type.Corvette) {
			reload = count % 6 == 0 ? 1.6f : 0.3f;
		}
		
		if (lastFire < reload) {
			return;
		}
		lastFire = 0;
		count++;
		
		
		if (target != null) {
			var direction = (target.transform.position + Random.insideUnitSphere * target.avoidanceRange * 0.4f + (target.isFast ? target.transform.forward * 8 : Vector3.zero) - transform.position);

			direction += Random.insideUnitSphere * (target.isFast ? 0.4f : 1);
			WeaponManager.instance.Fire(transform, direction, !ship.isPlayer, ship.isFast ? 1 : 2);
			if (ship.markedForSound) {
				var prefab = ResourceCache.Load<GameObject>("Gun_01");
				Instantiate(prefab, transform.position, Quaternion.identity);
			}
		}
	}

}

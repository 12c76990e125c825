/*
 * Periodically launches decorative ship models that fly in a straight line from this object to a
 * target transform and destroy themselves on arrival. A countdown in Update triggers each attempt
 * and then resets to cover the flight time plus a random delay. A ship spawns only when a client
 * is logged in and the planet meets the requirements of the configured ship type.
 */
using UnityEngine;

public class BackgroundShipEffect : MonoBehaviour {
	public GameObject prefab;
	public Ship.Type type;
	public float speed = 1f;
	public float duration{
		get{
			// Flight time in seconds is distance divided by speed; for example, 50 units at speed
			// 2 gives 25.
			return Vector3.Distance(transform.position, target.position) / speed;
		}
	}
	public float runTimer;
	public float runDelay = 10f;
	public Transform target;
	public int count = 1;

	void Awake(){
		// The first attempt happens at a random time between 0 and runDelay seconds, so several
		// emitters in one scene don't fire together.
		runTimer = runDelay * Random.value;
	}

	void Update(){
		if(runTimer <= 0){
			// The timer resets even when the spawn is skipped. The next attempt then waits the
			// flight time plus one to two runDelays; for example, duration 25 and runDelay 10
			// gives 35 to 45 seconds.
			runTimer = duration + runDelay + runDelay * Random.value;
			if(SpaceClient.isLoggedIn){
				if(SpaceClient.planet.HasRequirements(Codex.instance.Get(type).requirements)){
					Spawn();
				}
			}
		}
		runTimer -= Time.deltaTime;
	}

	void Spawn(){
		for(var i = 0; i < count; i ++){
			var model = Instantiate(prefab);
			model.transform.parent = transform;
			// Each ship starts up to 5 units above the emitter and is then pushed 13 units in a
			// random direction.
			model.transform.localPosition = Vector3.zero + new Vector3(0, Random.value * 5, 0);
			model.transform.localPosition += Random.onUnitSphere * 13;
			var tween = model.AddComponent<DMoveTween>();
			tween.easing = DTween.Easing.LINEAR;
			// Each ship's flight lasts up to 10% longer than the base duration, so ships in one
			// wave arrive spread out.
			tween.duration = duration + (Random.value * (duration * 0.1f));
			tween.onComplete += tween.completeDestroy;
			// moveToRelative takes an offset, so the target is converted to a vector relative to
			// the emitter, with a random height of 0 to 5 added.
			tween.moveToRelative(target.position + new Vector3(0, Random.value * 5, 0) - transform.position);
		}
	}

	void OnDrawGizmos(){
		Gizmos.DrawWireSphere(transform.position, 1);
		Gizmos.DrawWireSphere(target.position, 1);
		Debug.DrawLine(transform.position, target.position);
	}
}

/*
 * Drives one ship model in a battle scene. SetType sets its size, speed class and avoidance range,
 * and SceneCreator then sets its side, colour, movement and target. Each frame Update drops a
 * target that is no longer shown and steers by the movement mode, firing at the target or at one
 * picked through the battle window. Whether a ship is shown depends on its renderer's enabled
 * flag, which SetBattleState changes together with the object itself. A marked ship that enters a
 * trigger explodes and hides.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShipBattleModel : MonoBehaviour {

	public enum MovementType {
		Dodge,
		Broadside,
		Attack,
		Follow,
		Fly
	}

	public Ship.Type shipType;
	private bool _isPlayer;
	public bool isPlayer {
		get { return _isPlayer; }
		// Setting the side moves the object and every child box collider, inactive ones included,
		// onto the BattlePlayer or BattleEnemy layer.
		set {
			gameObject.layer = LayerMask.NameToLayer(value ? "BattlePlayer" : "BattleEnemy");
			var colliders = GetComponentsInChildren<BoxCollider>(true);
			foreach (var coll in colliders) {
				coll.gameObject.layer = gameObject.layer;
			}
			_isPlayer = value;
		}
	}
	public bool isFast;
	public float avoidanceRange;
	public List<WeaponPosition> weapons = new List<WeaponPosition>();
	private MovementType movement;
	public  Vector3 movementVector = Vector3.zero;
	private float offset;
	public ShipBattleModel target;
	public BattleWindow battle;
	public bool markedForDeath;
	public bool markedForSound;
	private Renderer modelRenderer;
	private ShipColor shipColor;
	/// <summary>
	/// Reads target without a null check, so a target must be set first.
	/// </summary>
	public Vector3 targetVector {
		get { return target.transform.position - this.transform.position; }
	}
	public Vector3 targetTrackingVector {
		// Aims two units ahead of the target along its facing.
		get { return target.transform.position + target.transform.forward * 2f - this.transform.position; }
	}

	void Awake () {
		// Needs a Renderer and a ShipColor in the children. The colour starts in non-player mode,
		// so it uses the colour passed to SetBattleState rather than the planet colour.
		modelRenderer = gameObject.GetComponentInChildren<Renderer>();
		shipColor = gameObject.GetComponentInChildren<ShipColor>();
		shipColor.player = false;
	}

	void Start() {
		weapons.AddRange(gameObject.GetComponentsInChildren<WeaponPosition>());
	}
	
	/// <summary>
	/// Scale and avoidance range follow the type: a cruiser scales 5 with range 10, and fast or
	/// unlisted types scale 1 with range 2. offset, from 0 to 100, keeps the flight wobble of
	/// different ships out of step.
	/// </summary>
	public void SetType(Ship.Type shipType) {
		this.shipType = shipType;
		this.isFast = IsFastShip(shipType);
		this.transform.localScale = Vector3.one * ShipScale(shipType);
		this.avoidanceRange = transform.localScale.x * 2;
		this.offset = UnityEngine.Random.value * 100f;
	}

	public void SetMovement(MovementType movement) {
		this.movement = movement;
	}

	public void AddMovementVector(Vector3 move) {
		this.movementVector += move;
	}

	void OnDrawGizmos() {
		Gizmos.DrawWireSphere(transform.position, avoidanceRange);
	}

	void Update () {
	// Broadside comes first and ignores the target. Otherwise a missing target falls back to free
	// flight, and Dodge flies the same way as Fly.
	if(target != null && !target.IsBattleActive()) {
		target = null;
	}
	if (movement == MovementType.Broadside) {
			transform.Translate(transform.forward * Time.deltaTime * 1f, Space.Self);
			FireWeapons();
		} else if (target == null) {
			DoFlyMovement();
		} else if (movement == MovementType.Attack) {
			DoAttackMovement();
		} else if (movement == MovementType.Fly) {
			DoFlyMovement();
		} else if (movement == MovementType.Dodge) {
			DoFlyMovement();
		} else if (movement == MovementType.Follow) {
			DoFollowMovement();
		}
	}

	void DoFollowMovement() {
		Vector3 direction = this.targetVector;
		direction = direction.normalized;
		FireWeapons();
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 1.5f);
		transform.Translate(transform.forward * Time.deltaTime * 10, Space.Self);
	}

	public bool IsBattleActive() {
		return modelRenderer.enabled;
	}

	public void SetBattleState(bool active, Color color) {
		// Hiding clears the death and sound flags. Showing removes any leftover DeathEffect and
		// applies the new colour. A hidden object is inactive, so its Update does not run.
		modelRenderer.enabled = active;
		gameObject.SetActive(active);
		if(!active) {
			this.markedForSound = false;
			this.markedForDeath = false;
		}
		if(active) {
			var deathEffect = gameObject.GetComponent<DeathEffect>();
			if(deathEffect != null) {
				GameObject.Destroy(deathEffect);
			}
			shipColor.color = color;
			shipColor.UpdateMaterial();
		}
	}

	/// <summary>
	/// Bends the current heading with sine wobbles of amplitude 2 on x and y, whose signs flip with
	/// slower sines. offset keeps ships out of phase.
	/// </summary>
	void DoFlyMovement() {
		Vector3 direction = transform.forward;
		float time = Time.time + offset;
		float x = Mathf.Sin(time * 1.1f) * 10f * Mathf.Sign(Mathf.Sin(time * 0.4f));
		float y = Mathf.Sin(time * 1.31f) * 10f * Mathf.Sign(Mathf.Sin(time * 0.9f));
		float z = 0f;
		direction += new Vector3(x, y, z) * 0.2f;
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 2.5f);
		transform.Translate(transform.forward * Time.deltaTime * 10, Space.Self);
	}

	/// <summary>
	/// Fast ships move at speed 20 and slow ones at 1. Inside the standoff distance d (1.3 times
	/// both ranges), ratio is negative, so the ship steers parallel to the target's facing, on
	/// whichever side is closer, plus a push away scaled by the overlap. Beyond 5d (ratio &gt;
	/// 0.8), for example distance 60 with d 10, it snaps to face the target. Between those
	/// distances it keeps its heading.
	/// </summary>
	void DoAttackMovement() {
		float speed;
		float turnRate = 1.5f;
		if (isFast) {
			speed = 20;
		} else {
			speed = 1;
		}
		Vector3 direction = transform.forward;
		var distance = (avoidanceRange + target.avoidanceRange) * 1.3f;
		var distanceNow = Vector3.Distance(transform.position, target.transform.position);
		var ratio = (distanceNow - distance)/distanceNow;
		if (this.movement != MovementType.Broadside) {
			if (ratio < 0) {
				var keepAway = this.transform.position - target.transform.position;
				var dot = Vector3.Dot(transform.forward, target.transform.forward);
				if (dot > 0) {
					direction = target.transform.forward;
				} else {
					direction = -target.transform.forward;
				}
				direction += keepAway.normalized * -ratio * 0.5f;
			} else {
				if (ratio > 0.8f) {
					transform.LookAt(target.transform.position);
				}
			}
			FireWeapons();
		}
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * turnRate);
		transform.Translate(transform.forward * Time.deltaTime * speed, Space.Self);
	}

	void OnTriggerEnter(Collider other) {
		// A marked, shown ship that enters any trigger explodes at once, before its DeathEffect
		// timer runs out.
		if (this.IsBattleActive() && this.markedForDeath) {
			GameObject asset = ResourceCache.Load<GameObject>(isFast ? "effects/SmallExplosion" : "effects/LargeExplosion");
			GameObject explosion = GameObject.Instantiate(asset);
			explosion.transform.position = this.transform.position;
			explosion.transform.parent = this.transform.parent;
			this.SetBattleState(false, Color.black);
		}
	}

	void FireWeapons() {
		// Fires at a live target if there is one. Otherwise it picks a shown opposing ship,
		// preferring one marked for death, and fires at whatever it found, which may be null.
		if(target && target.IsBattleActive()) {
			weapons.ForEach(weapon => {
				weapon.Fire(target);
			});
		} else {
			target = battle.Find(ship => { return (ship.isPlayer != this.isPlayer && ship.IsBattleActive() && ship.markedForDeath); });
			if(target == null) {
				target = battle.Find(ship => { return (ship.isPlayer != this.isPlayer && ship.IsBattleActive()); });
			}
			weapons.ForEach(weapon => {
				weapon.Fire(target);
			});
		}
	}

	public static bool IsFastShip(Ship.Type type) {
		// Fighter, Corvette, Bomber and Interceptor are the fast types. Being fast also decides a
		// ship's explosion size and its movement in pairings.
		switch (type) {
			case Ship.Type.Fighter:
			case Ship.Type.Corvette:
			case Ship.Type.Bomber:
			case Ship.Type.Interceptor:
				return true;
			default:
				return false;
		}
	}
	public static float ShipScale(Ship.Type type) {
		switch (type) {
			case Ship.Type.Frigate:
			case Ship.Type.Cruiser:
				return 5f;
			case Ship.Type.BattleShip:
			case Ship.Type.Barge:
				return 9f;
			case Ship.Type.Carrier:
			case Ship.Type.Freighter:
				return 14f;
			case Ship.Type.Dreadnaught:
				return 21f;
			default:
				return 1f;
		}
	}
}

/*
 * Timer added to a ship marked for death. After 0.8 to 1.8 seconds it removes itself and, if the
 * ship is still shown, spawns an explosion sized to the ship at its spot and hides the ship.
 */
using UnityEngine;

public class DeathEffect : MonoBehaviour {

	public float time = 0.8f;
	public string effect;

	void Awake () {
		time += Random.value;
		effect = this.gameObject.GetComponent<ShipBattleModel>().isFast ? "effects/SmallExplosion" : "effects/LargeExplosion";
	}

	void Update () {
		time -= Time.deltaTime;
		if (time <= 0) {
			GameObject.Destroy(this);
			if(this.gameObject.GetComponent<ShipBattleModel>().IsBattleActive()) {
				GameObject go = GameObject.Instantiate(ResourceCache.Load<GameObject>(effect));
				go.transform.position = transform.position;
				go.transform.parent = transform.parent;
				this.gameObject.GetComponent<ShipBattleModel>().SetBattleState(false, Color.black);
			}
		}
	}
}

/*
 * Pools projectiles for battle: Awake creates BattleWindow.MAX_PARTICALS inactive copies of each
 * prefab, small shots on the BattlePlayer layer and plasma on BattleEnemy, and publishes itself as
 * instance. Fire takes pooled objects in turn and places, scales and aims one, Update moves them
 * all, and ClearAll hides them. Callers reach it through instance, which exists only after Awake
 * has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponManager : MonoBehaviour {
	public GameObject smallPrefab;
	public GameObject plasmaPrefab;
	public static WeaponManager instance;
	private float lastFire;
	private List<GameObject> lasers = new List<GameObject>();
	private List<GameObject> cache = new List<GameObject>();
	
	private List<GameObject> plasmaLasers = new List<GameObject>();
	private List<GameObject> plasmaCache = new List<GameObject>();
	private int id;
	private int plasmaId;

	private void Awake() {
		instance = this;
		for (var i = 0; i < BattleWindow.MAX_PARTICALS; i++) {
		    var shot = Instantiate(smallPrefab);
			shot.SetActive(false);
			shot.transform.parent = transform;
			shot.layer = LayerMask.NameToLayer("BattlePlayer");
		    cache.Add(shot);
		}
		for (var i = 0; i < BattleWindow.MAX_PARTICALS; i++) {
		    var shot = Instantiate(plasmaPrefab);
		    shot.SetActive(false);
		    shot.transform.parent = transform;
			shot.layer = LayerMask.NameToLayer("BattleEnemy");
		    plasmaCache.Add(shot);
		}
	}

	public void ClearAll() {
		cache.ForEach(obj => obj.SetActive(false));
		plasmaCache.ForEach(obj => obj.SetActive(false));
	}
	
	
	private void OnEnable() {
	}
	private void OnDisable() {
	}
	private void Update() {
	    lastFire += Time.deltaTime;
	    // Every pooled shot moves each frame, active or not, at 90 units per second along its own
	    // up axis, which is a world direction.
	    cache.ForEach(obj => obj.transform.Translate(obj.transform.up * Time.deltaTime * 90, Space.World));
	    plasmaCache.ForEach(obj => obj.transform.Translate(obj.transform.up * Time.deltaTime * 90, Space.World));
	}
	/// <summary>
	/// Each cursor wraps to 0 after the last pooled object, so once all are in use the oldest shot
	/// is taken back even if still flying; with a pool of 3, indexes run 0, 1, 2, 0.
	/// </summary>
	public void Fire(Transform fromPosition, Vector3 direction, bool plasma, float scale) {
		GameObject shot;
		if (plasma) {
		    shot = plasmaCache[plasmaId];
		    plasmaId++;
		    plasmaId = plasmaId >= plasmaCache.Count ? 0 : plasmaId;

		} else {
		    shot = cache[id];
		    id++;
		    id = id >= cache.Count ? 0 : id;
		}
	    shot.SetActive(true);
	    shot.transform.position = fromPosition.position;
	    shot.transform.localScale = Vector3.one * scale;
	    shot.transform.up = direction; 
	}
}

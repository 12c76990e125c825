/*
 * Hides this pooled shot when it enters any trigger other than the ignore collider.
 */
using UnityEngine;

public class WeaponParticle : MonoBehaviour {

	private float lifeTime;
	public GameObject hitPrefab;
	public Collider ignore;

	void Update () {
		lifeTime += Time.deltaTime;
	}
	
	void OnTriggerEnter(Collider other) {
		if (other != ignore) {
			gameObject.SetActive(false);
		}
	}
} 

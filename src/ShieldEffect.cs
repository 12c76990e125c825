/*
 * Plays the animation of every enabled instance when ShowEffect is called, through a static event
 * that instances join only while enabled.
 */
using UnityEngine;

public class ShieldEffect : MonoBehaviour {

	static event System.Action Fire;

	public static void ShowEffect() {
		if (Fire != null) {
			Fire();
		}
	}

	void OnEnable () {
		Fire += HandleFireEvent;
	}
	
	void OnDisable() {
		Fire -= HandleFireEvent;
	}

	void HandleFireEvent ()
	{
		GetComponent<Animation>().Play();
	}
}

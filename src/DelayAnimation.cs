/*
 * Stops the object's Animation at start and plays it again after a random delay of zero to three
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class DelayAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<Animation>().Stop();
	    this.StartCoroutine(Delayed());
	}

    private IEnumerator Delayed()
    {
        yield return new WaitForSeconds(UnityEngine.Random.value * 3f);
        GetComponent<Animation>().Play();
    }
}

/*
 * Coroutine waits two seconds, then makes the attached camera stop clearing its buffer.
 */
using System.Collections;
using UnityEngine;

public class BackgroundCamera : MonoBehaviour
{
	private void Start()
	{
	}

	private IEnumerator StopRendering()
	{
		yield return new WaitForSeconds(2f);
		GetComponent<Camera>().clearFlags = CameraClearFlags.Nothing;
	}
}

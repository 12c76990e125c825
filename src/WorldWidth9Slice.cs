/*
 * At Awake, stretches the target sprite to the camera's world width minus padding, and moves
 * left-aligned objects left and right-aligned objects right by half the growth.
 */
using UnityEngine;

public class WorldWidth9Slice : MonoBehaviour {
	public CameraInputHandler inputCamera;
	public GeekSpriteWorldSizing target;
	public float padding;

	public GameObject[] alignLeft;
	public GameObject[] alignRight;

	void Awake() {
		var width = inputCamera.pixelToWorldUnits * inputCamera.GetComponent<Camera>().pixelWidth - padding;
		if (target != null) {
			// Example: width 12 and old size 10 give half = 1; left objects move -1 and right
			// objects +1. worldSizeX must be read before it is overwritten.
			var half = (width - target.worldSizeX) / 2.0f;
			for (var i = 0; i < alignLeft.Length; i++) {
				alignLeft[i].transform.localPosition -= new Vector3(half, 0, 0);
			}
			for (var i = 0; i < alignRight.Length; i++) {
				alignRight[i].transform.localPosition += new Vector3(half, 0, 0);
			}
			target.worldSizeX = width;
		}
	}
}

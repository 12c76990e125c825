/*
 * Eases a shown value toward the public progress target by 2% of the gap each frame (0.5 toward
 * 0.7 gives 0.504), clamped to 0.01–0.99, resizing the two bars and sliding this object to their
 * boundary.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BattleProgressBar : MonoBehaviour {

	public GeekSprite leftBar;
	public GeekSprite rightBar;

	public float progress = 0.5f;
	float _progress = 0.5f;

	void Start() {
	}
	
	void Update() {
		_progress -= (_progress - progress) * 0.02f;
		_progress = Mathf.Clamp(_progress, 0.01f, 0.99f);
		leftBar.transform.localScale = new Vector3((1-_progress) * 2f, 1, 1);
		rightBar.transform.localScale = new Vector3(_progress * 2f, 1, 1);
		this.transform.localPosition = new Vector3(leftBar.transform.localPosition.x + (rightBar.transform.localPosition.x-leftBar.transform.localPosition.x) * (1-_progress) , this.transform.localPosition.y, this.transform.localPosition.z);
	}
}

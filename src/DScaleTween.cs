using UnityEngine;

/// <summary>
/// Scales the object's local scale from one size to another.
/// </summary>
public class DScaleTween : DTween {
	private Vector3 from;
	private Vector3 to;

	public void scaleTo(Vector3 scale) {
		Scale(transform.localScale, scale);
	}

	public void scaleFrom(Vector3 scale) {
		Scale(scale, transform.localScale);
	}

	void Scale(Vector3 from, Vector3 to) {
		this.from = from;
		this.to = to;
		transform.localScale = from;
		Begin();
	}

	protected override void Apply(float progress) {
		transform.localScale = from + (to - from) * progress;
	}
}

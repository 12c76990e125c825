/*
 * Moves the object's local position over a DTween run: each entry method picks start and end from
 * the current position and a point or offset, then places the object at the start and begins.
 */
using UnityEngine;

/// <summary>
/// Moves the object's local position from one point to another.
/// </summary>
public class DMoveTween : DTween {
	private Vector3 from;
	private Vector3 to;

	public void moveTo(Vector3 position) {
		Move(transform.localPosition, position);
	}

	public void moveToRelative(Vector3 offset) {
		Move(transform.localPosition, transform.localPosition + offset);
	}

	public void moveFrom(Vector3 position) {
		Move(position, transform.localPosition);
	}

	public void moveFromRelative(Vector3 offset) {
		Move(transform.localPosition + offset, transform.localPosition);
	}

	void Move(Vector3 from, Vector3 to) {
		this.from = from;
		this.to = to;
		// DTween does not call Apply during the delay, so the object stays at the start until
		// then.
		transform.localPosition = from;
		Begin();
	}

	protected override void Apply(float progress) {
		// With EASEOUTBACK, progress goes past 1 before it settles, so the object overshoots the
		// end point and comes back.
		transform.localPosition = from + (to - from) * progress;
	}
}

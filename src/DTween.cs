using System;
using UnityEngine;

/// <summary>
/// Base of the tweens: once started, waits delay seconds, then runs over duration seconds of game
/// time with the chosen easing, raises onComplete and removes itself.
/// </summary>
public class DTween : MonoBehaviour {
	public enum Easing { LINEAR, EASEOUTSINE, EASEOUTBACK }

	public float duration = 1f;
	public float delay = 0f;
	public Easing easing = Easing.LINEAR;

	public event Action onComplete;

	private bool running;
	private float time;

	// Destroys the tweened object; meant for onComplete.
	public void completeDestroy() {
		Destroy(gameObject);
	}

	protected void Begin() {
		running = true;
		time = 0f;
	}

	// Puts the object at the given eased progress (0 at the start, 1 at the end).
	protected virtual void Apply(float progress) {
	}

	protected void Update() {
		if (!running) {
			return;
		}
		time += Time.deltaTime;
		if (time < delay) {
			return;
		}
		float t = duration > 0f ? Mathf.Clamp01((time - delay) / duration) : 1f;
		Apply(Ease(t));
		if (t >= 1f) {
			running = false;
			Destroy(this);
			if (onComplete != null) {
				onComplete();
			}
		}
	}

	float Ease(float t) {
		if (easing == Easing.EASEOUTSINE) {
			return Mathf.Sin(t * Mathf.PI * 0.5f);
		}
		if (easing == Easing.EASEOUTBACK) {
			const float s = 1.70158f;
			t -= 1f;
			return t * t * ((s + 1f) * t + s) + 1f;
		}
		return t;
	}
}

using System;
using UnityEngine;

/// <summary>
/// A text field typed through the on-screen keyboard, which a tap on it opens. The text shows in the
/// TextMesh on the same object. Text set with animate is a prompt ("Touch to type", "Changed!"):
/// it pops in, reads as empty and does not validate until the player types.
/// </summary>
[RequireComponent(typeof(InputElement))]
[RequireComponent(typeof(TextMesh))]
public class TextInputElement : MonoBehaviour {
	// Longest text the player can type; 0 for no limit.
	public int maxLength = 0;

	// Raised when the player's typing changes the text.
	public event Action OnUpdate;

	private string text = string.Empty;
	private bool isPrompt = true;
	private TouchScreenKeyboard keyboard;

	public InputElement input {
		get { return GetComponent<InputElement>(); }
	}

	void Awake() {
		// Whatever the scene shows before anything is set or typed is a prompt.
		text = GetComponent<TextMesh>().text ?? string.Empty;
	}

	void OnEnable() {
		input.inputAction += HandleInputAction;
	}

	void OnDisable() {
		input.inputAction -= HandleInputAction;
		if (keyboard != null) {
			keyboard.active = false;
			keyboard = null;
		}
	}

	void HandleInputAction(InputElement element, InputElement.InputAction action, IInput input) {
		if (action != InputElement.InputAction.UP || !input.IsConsideredClick()) {
			return;
		}
		keyboard = TouchScreenKeyboard.Open(GetText());
	}

	void Update() {
		if (keyboard == null) {
			return;
		}
		if (keyboard.wasCanceled) {
			keyboard = null;
			return;
		}
		string typed = Limit(keyboard.text ?? string.Empty);
		if (typed != GetText()) {
			SetText(typed);
			if (OnUpdate != null) {
				OnUpdate();
			}
		}
		if (keyboard != null && keyboard.done) {
			keyboard = null;
		}
	}

	string Limit(string value) {
		return maxLength > 0 && value.Length > maxLength ? value.Substring(0, maxLength) : value;
	}

	public string GetText() {
		return isPrompt ? string.Empty : text;
	}

	public void SetText(string text) {
		SetText(text, false);
	}

	public void SetText(string text, bool animate) {
		this.text = text ?? string.Empty;
		isPrompt = animate;
		GetComponent<TextMesh>().text = this.text;
		if (animate && GetComponent<DScaleTween>() == null) {
			DScaleTween pop = gameObject.AddComponent<DScaleTween>();
			pop.easing = DTween.Easing.EASEOUTBACK;
			pop.duration = 0.3f;
			pop.scaleFrom(transform.localScale * 0.8f);
		}
	}

	// True when the player has typed some text that fits maxLength.
	public bool Validate() {
		return !isPrompt && text.Trim().Length > 0 && (maxLength <= 0 || text.Length <= maxLength);
	}
}

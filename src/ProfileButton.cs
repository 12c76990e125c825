/*
 * Makes a text label clickable so it opens a user profile or an alliance view for an id. The id
 * comes from SetId or, if it is still empty at Start, from the attached TextMesh text. An empty id
 * disables the component; a non-empty one enables it and fits the box collider to the element with
 * padding. A click swaps GameWindow's view and hands the id to the new window. Clicks on NPC or
 * resource users are ignored.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(InputElement))]
public class ProfileButton : MonoBehaviour {
	public enum ProfileType {
		User,
		Alliance
	}

	public ProfileType profileType;
	/// <summary>
	/// Starts empty, so Start reads the id from the text unless SetId was called earlier.
	/// </summary>
	StringID _id = new StringID(string.Empty);
	public float padding = 0.1f;

	public InputElement inputElement {
		get {
			return gameObject.GetComponent<InputElement>();
		}
	}

	void Start() {
		if(_id.IsNullOrEmpty() && GetComponent<TextMesh>() != null) {
			SetId(new StringID(GetComponent<TextMesh>().text));
		} else {
			SetId(_id);
		}
	}

	public void SetId(StringID _id) {
		this._id = _id;
		if(_id.IsNullOrEmpty()) {
			// Disabling runs OnDisable, which unsubscribes the click handler.
			enabled = false;
		} else {
			enabled = true;
			UpdateCollider();
		}
	}

	[ContextMenu("Update Collider")]
	void UpdateCollider() {
		inputElement.MatchBoxCollider(padding);
	}

	System.Collections.IEnumerator LateUpdateCollider() {
		yield return new WaitForEndOfFrame();
		inputElement.MatchBoxCollider(padding);
	}

	void OnEnable() {
		inputElement.inputAction += HandleInputAction;
		// Re-applies the id so the collider matches the current text whenever the button is
		// re-enabled; an empty id is left to Start, which may read it from the text.
		if(!_id.IsNullOrEmpty()) {
			SetId(_id);
		}
	}
	
	void OnDisable() {
		inputElement.inputAction -= HandleInputAction;
	}

	void HandleInputAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		// Ignores input while the window manager is loading, and any input that isn't a real
		// click.
		if(WindowManager.defaultManager.isLoading || action != InputElement.InputAction.Click || !input.IsConsideredClick()) {
			return;
		}

		if(profileType == ProfileType.User) {
			if(User.IsNPC(_id) || User.IsResource(_id)) {
				return;
			}
			WindowManager.defaultManager.getWindowOfType<GameWindow>().SwapView("UserProfileWindow", delegate(UserProfileWindow newWindow) {
				newWindow.LoadUser(_id);
			}, true);
		} else if(profileType == ProfileType.Alliance) {
			WindowManager.defaultManager.getWindowOfType<GameWindow>().SwapView("AllianceWindow", delegate(AllianceWindow newWindow) {
				newWindow.ViewAlliance(_id);
			}, true);
		}
	}
}

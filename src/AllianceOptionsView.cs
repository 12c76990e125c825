/*
 * Shows admin or non-admin options for the alliance being viewed and lets its owner toggle whether
 * it is hidden from rookies. Update rechecks admin status every frame.
 */
using UnityEngine;

public class AllianceOptionsView : SubWindow {

	public Button toggleHideRookieButton;

	public GameObject admin;
	public GameObject nonAdmin;

	void OnEnable(){
		toggleHideRookieButton.input.inputAction += HandleToggleRookieInputAction;
	}

	void OnDisable(){
		toggleHideRookieButton.input.inputAction -= HandleToggleRookieInputAction;
	}

	bool IsAdmin (){
		if(AllianceDetailView.current == null){ return false; }
		if(SpaceClient.planet.alliance == null){ return false; }
		// Only the owner of the viewed alliance counts as admin here; the member's status is never
		// consulted.
		if(SpaceClient.user._id == AllianceDetailView.current.owner){ return true; }
		return false;
	}

	void HandleToggleRookieInputAction (InputElement element, InputElement.InputAction action, IInput input){
		if(action != InputElement.InputAction.TAP || input.IsConsideredClick() == false){ return; }
		// The flag is flipped locally before the request is sent, and the empty reply callback
		// leaves it as it is whatever the answer.
		AllianceDetailView.current.hide_FromRookie = !AllianceDetailView.current.hide_FromRookie;
		SpaceClient.Send<AllianceToggleHideRookieRequest>(new AllianceToggleHideRookieRequest(AllianceDetailView.current.hide_FromRookie), (request, error) => {

		});
		UpdateToggleRookieButton();
	}

	void Update (){

		admin.SetActive(IsAdmin());
		nonAdmin.SetActive(!admin.activeSelf);

		UpdateToggleRookieButton();
	}

	void UpdateToggleRookieButton (){
		
		toggleHideRookieButton.gameObject.SetActive(IsAdmin());
	}
}

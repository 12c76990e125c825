/*
 * Turns clicks on the find-user and find-alliance buttons into a search shown in ProfileWindow's
 * results view. Handlers are attached in OnEnable and detached in OnDisable, so only an enabled
 * view responds, and repeated enabling does not add duplicate handlers.
 */
using UnityEngine;

public class FindView : SubWindow {
    public TextInputElement usernameInput;
    public TextInputElement allianceInput;
    
    public Button findAllianceButton;
    public Button findUserButton;

	void OnEnable () {
        findAllianceButton.input.inputAction += HandleFindAllianceButtonAction;
        findUserButton.input.inputAction += HandleFindUserButtonAction;
	}
	void OnDisable () {
        findAllianceButton.input.inputAction -= HandleFindAllianceButtonAction;
        findUserButton.input.inputAction -= HandleFindUserButtonAction;
	}

	void HandleFindAllianceButtonAction (InputElement element, InputElement.InputAction action, IInput input) {
        // Only a mouse-up that counts as a click goes on; an input that fails validation stops the
        // search.
        if(action != InputElement.InputAction.MouseUp || !input.IsConsideredClick()) {
            return;
        }

        if(!allianceInput.Validate()) {
            return;
        }

        // The search type matches the button pressed, and the text is read only after validation
        // has passed.
        WindowManager.defaultManager.getWindowOfType<ProfileWindow>().ShowResultsView(FindResultsView.SearchType.Alliance, allianceInput.GetText());
	}
	void HandleFindUserButtonAction (InputElement element, InputElement.InputAction action, IInput input) {
        if(action != InputElement.InputAction.MouseUp || !input.IsConsideredClick()) {
            return;
        }

        if(!usernameInput.Validate()) {
            return;
        }

        WindowManager.defaultManager.getWindowOfType<ProfileWindow>().ShowResultsView(FindResultsView.SearchType.User, usernameInput.GetText());
	}
}

/*
 * Closes a help panel when its close button is clicked; Close defers to HelpWindow.Hide, which
 * turns camera input back on, and subclasses may override the enable hooks or Close.
 */
using UnityEngine;

public class HelpView : MonoBehaviour {

    public InputElement closeButton;

	protected virtual void OnEnable () {
        closeButton.inputAction += HandleCloseButtonAction;
	}

    protected virtual void OnDisable() {
        closeButton.inputAction -= HandleCloseButtonAction;
    }

    void HandleCloseButtonAction (InputElement element, InputElement.InputAction action, IInput input) {
        // Needs both a mouse-up and a click.
        if(!input.IsConsideredClick() || action != InputElement.InputAction.MouseUp) {
            return;
        }
        Close();
    }

    protected virtual void Close () {
        HelpWindow.Hide();
    }
}

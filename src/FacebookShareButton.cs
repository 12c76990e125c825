/*
 * Listens for click releases on its InputElement and calls SendMessage, using the text held in
 * message. That text is set in the inspector or through SetMessage. The handler is attached while
 * the component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(InputElement))]
public class FacebookShareButton : MonoBehaviour {

    public string message;
    private bool isAwaitingLogin = false;
    private float waitTime = 0;

    public InputElement input { get { return GetComponent<InputElement>(); } }

    private void OnEnable() {
        input.inputAction += HandleInputAction;
    }

    private void OnDisable() {
        input.inputAction -= HandleInputAction;
    }

    private void HandleInputAction(InputElement element, InputElement.InputAction action, IInput input) {
        // Presses, moves and releases that do not count as clicks are ignored.
        if (action != InputElement.InputAction.UP || !input.IsConsideredClick()) {
            return;
        }

        SendMessage();
    }

    public void SetMessage(string message) {
        this.message = message;
    }

    private void Update() {
    }

    private void SendMessage() {
    }
}

/*
 * Toggles the global SpaceManager.soundOn flag on each release that counts as a click. The label
 * shows "SOUND ON" or "SOUND OFF", set first in Start.
 */
using UnityEngine;

[RequireComponent(typeof(InputElement))]
public class SoundToggleButton : MonoBehaviour {

    public TextMesh textMesh;

    public InputElement input { get { return GetComponent<InputElement>(); } }

    private void Start() {
        UpdateDisplay();
    }

    private void OnEnable() {
        input.inputAction += HandleInputAction;
    }

    private void OnDisable() {
        input.inputAction -= HandleInputAction;
    }

    private void UpdateDisplay() {
        textMesh.text = "SOUND " + (SpaceManager.soundOn ? "ON" : "OFF");
    }

    private void HandleInputAction(InputElement element, InputElement.InputAction action, IInput input) {

        if (action != InputElement.InputAction.UP || !input.IsConsideredClick()) {
            return;
        }
                
        SpaceManager.soundOn = !SpaceManager.soundOn;
        // The label is refreshed only here and in Start, so changes made to soundOn elsewhere show
        // up only after the next toggle.
        UpdateDisplay();

	   
    }
}

/*
 * Tints every child GeekSprite to show whether the button is idle, pressed or disabled, and is
 * driven by events from the InputElement on the same object. The handler is attached in OnEnable
 * and detached in OnDisable. A press darkens the button. A release, pointer exit or cancel
 * restores it, and a release that counts as a click also plays the shared click sound. Disabled is
 * sticky: only Set(state, false) can leave it, and while disabled the InputElement is switched
 * off.
 */
using UnityEngine;

[RequireComponent(typeof(InputElement))]
public class Button : MonoBehaviour {
    public enum State {
        Over, Up, Disabled
    }
    
    public InputElement _input;
    
    private State state = State.Up;
    
    public State currentState { get { return state; } }      

    
    public InputElement input {
        // Looks the component up once and caches it in _input, so later calls skip GetComponent.
        get { return _input == null ? _input = GetComponent<InputElement>() : _input; }
    }

    private void OnEnable() {
        input.inputAction += HandleInputAction;        
    }
    
    public static void PlayClickSound() {
		AudioSource.PlayClipAtPoint(ResourceCache.Load<AudioClip>("Button_Press_01"), Vector3.zero);
	}

    private void HandleInputAction(InputElement element, InputElement.InputAction action, IInput input) {
        if (action == InputElement.InputAction.DOWN) {
            Set(State.Over);
		} else if (action == InputElement.InputAction.UP || action == InputElement.InputAction.OUT || action == InputElement.InputAction.CANCELLED) {
            // OUT and CANCELLED only reset the look; the sound needs a release that the
            // InputElement counts as a click.
            if (action == InputElement.InputAction.UP && input.IsConsideredClick()) {
                PlayClickSound();
            }
            Set(State.Up);
        }
    }   
    
    private void OnDisable() {
        input.inputAction -= HandleInputAction;
    }
    
    public void Set(State state) {
        Set(state, true);
    }
   
    public void Set(State state, bool ifEnabled) {
        // A disabled button ignores input-driven changes; pass ifEnabled false to re-enable it.
        if (this.state == State.Disabled && ifEnabled) {
            return;
        }
        
        if (this.state == state) {
            return;
        }
        this.state = state;
        
        // Over gives RGB 0.75 with alpha 1, Up gives 1,1,1,1, and Disabled gives RGB 1 with alpha
        // 0.3.
        float color = state == State.Over ? .75f : 1.0f;
        var tint = new Color(color, color, color, state == State.Disabled ? .3f : 1.0f);
        
        foreach (var sprite in GetComponentsInChildren<GeekSprite>()) {
            sprite.config.color = tint;
            sprite.UpdateColors();
        }        
        // Turning the InputElement off stops further input events until another state is set with
        // ifEnabled false.
        input.enabled = state != State.Disabled;
    }
}

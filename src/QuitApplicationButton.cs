/*
 * Quits the application when its InputElement reports a release. The handler is attached in
 * OnEnable and detached in OnDisable.
 */
using UnityEngine;

[RequireComponent(typeof(InputElement))]
public class QuitApplicationButton : MonoBehaviour {

    public GameObject androidOnly;

    public InputElement input { get { return GetComponent<InputElement>(); } }
        
    private void OnEnable() {
        input.inputAction += HandleInputAction;
    }    

    private void OnDisable() {
        input.inputAction -= HandleInputAction;
    }

    private void HandleInputAction(InputElement element, InputElement.InputAction action, IInput input) {        
        // Any UP quits, including a drag release, because IsConsideredClick is not checked here.
        if (action == InputElement.InputAction.UP) {
            Application.Quit();
        }                
    }
    
}

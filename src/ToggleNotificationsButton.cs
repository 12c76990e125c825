/*
 * Button that flips SpaceClient.showFleetAlerts on each clicked UP and rewrites its label to FLEET
 * NOTIFICATIONS ON or OFF; Start writes the label once for the initial value.
 */
using UnityEngine;

[RequireComponent(typeof(InputElement))]
public class ToggleNotificationsButton : MonoBehaviour {
    public TextMesh textMesh;

    public InputElement input
    {
        get
        {
            return GetComponent<InputElement>();
        }
    }

    void Start()
    {
        UpdateDisplay();
    }

    void OnEnable()
    {
        input.inputAction += HandleInputAction;
    }

    void OnDisable()
    {
        input.inputAction -= HandleInputAction;
    }

    void UpdateDisplay()
    {
        textMesh.text = "FLEET NOTIFICATIONS " + (SpaceClient.showFleetAlerts == true ? "ON" : "OFF");
    }

    void HandleInputAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.UP || !input.IsConsideredClick()) return;

        SpaceClient.showFleetAlerts = !SpaceClient.showFleetAlerts;
        // The label is only rewritten here and in Start, so it shows the flag as of the last
        // click.
        UpdateDisplay();
    }
}

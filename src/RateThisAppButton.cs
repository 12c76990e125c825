/*
 * Button that opens a rating page whose URL comes from the rateURL entry in the game settings;
 * with no entry the object switches itself off in Awake, and a clicked UP opens the URL.
 */
using UnityEngine;

[RequireComponent(typeof(InputElement))]
public class RateThisAppButton : MonoBehaviour {

    public bool IsRateActive
    {
        get {
            return string.IsNullOrEmpty(RateUrl) == false;
        }
    }

    public string RateUrl
    {
        get
        {
            return GameSettings.instance.definition.data.GetString("rateURL", string.Empty);
        }
    }

    public InputElement input
    {
        get {
            return GetComponent<InputElement>();
        }
    }

    void Awake()
    {
        if (IsRateActive == false) gameObject.SetActive(false);
    }

    void OnEnable()
    {
        input.inputAction += HandleInputAction;
    }

    void OnDisable()
    {
        input.inputAction -= HandleInputAction;
    }

    void HandleInputAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.UP || !input.IsConsideredClick()) return;

        // RateUrl is read from the settings on every access, so the check is repeated before the
        // URL is opened.
        if (IsRateActive)
        {
            Application.OpenURL(RateUrl);
        }
    }

}

/*
 * Base for a shop offer tile that swaps between a loading placeholder and its display, and turns a
 * click into an analytics event followed by the subclass action. Subclasses decide when to Show or
 * Hide by implementing HandleNewSession, which runs once at Start and again on every new session
 * while the tile is enabled. OnEnable and OnDisable add and remove matching handlers, so
 * subclasses that override them must call the base versions to keep input and session hooks
 * paired.
 */
using System;
using UnityEngine;

public abstract class AdvertShopItem : MonoBehaviour
{
    //the item this represents
    public string payload;
    public ShopFreeView.OfferType type;

    //ui
    public TextMesh buttonText;
    public TextMesh bodyText;
    public TextMesh smallText;
    public TextMesh titleText;
    public TextMesh unavailableText;
    public InputElement input;
    public GameObject loading;
    public GameObject display;

    //implements the payload action
    protected abstract void OnClick();

    //set it up for a new user
    protected abstract void HandleNewSession();

    protected void Show()
    {
        loading.SetActive(false);
        display.SetActive(true);
    }

    protected void Hide()
    {
        loading.SetActive(true);
        display.SetActive(false);
    }

    protected virtual void OnEnable()
    {
        input.inputAction += HandleInputinputAction;
        // Each call wraps HandleNewSession in a new Action, yet the removal in OnDisable still
        // works because delegates with the same target and method compare equal.
        SessionHandler.onNewSession += new Action(HandleNewSession);
    }

    private void HandleInputinputAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (!input.IsConsideredClick())
            return;

        //only selecting so force input is up
        if (action != InputElement.InputAction.Up)
            return;

        RawplotItem rp = new RawplotItem();
        // The click is tracked only when the settings define an "offerClick" item, with the offer
        // type and the payload (or "None" when empty) as its parameters; OnClick runs either way.
        if (GameSettings.instance.definition.GetRawplotItem(ref rp, "offerClick"))
        {
            rp.stringParamOne = type.ToString();
            rp.stringParamTwo = string.IsNullOrEmpty(payload) ? "None" : payload;
            Rawplot.Track(rp);
        }

        OnClick();
    }

    // Use this for initialization
    protected virtual void Start()
    {
        // Hide first so the tile shows loading until the subclass's HandleNewSession chooses what
        // to show.
        Hide();
        HandleNewSession();
    }

    protected virtual void OnDisable()
    {
        input.inputAction -= HandleInputinputAction;
        SessionHandler.onNewSession -= new Action(HandleNewSession);
    }

    public virtual void OnDetailsUpdated()
    {
    }
}

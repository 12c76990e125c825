/*
 * One buy card for a shield. Set fills the texts from a Shield and keeps it, and a click on the
 * buy button sends a BuyShieldRequest for the current planet behind a loading window. Set must run
 * before the button is clicked, because the handler and the request read the stored shield.
 */
using UnityEngine;
using SPACE;
using SPACE.Networking;

public class BuyShieldPanel : MonoBehaviour
{
    public TextMesh nameText;
    public TextMesh durationText;
    public TextMesh naniteCostText;

    public Button buyButton;

    private Shield shield;

    public void Set(Shield shield)
    {
        this.shield = shield;
        nameText.text = shield.type.Wordify();
        // Duration is in seconds and is floored to whole hours; for example 90000 s gives 25
        // hours.
        durationText.text = (Mathf.FloorToInt(shield.duration / 60f / 60f)).ThousandSeperate() + " hours protection";
        naniteCostText.text = shield.cost.nanites.ThousandSeperate();
    }

    private void OnEnable()
    {
        buyButton.input.inputAction += HandleBuyButtonAction;
    }

    private void OnDisable()
    {
        buyButton.input.inputAction -= HandleBuyButtonAction;
    }

    private void AttemptPurchase()
    {
        LoadingWindow.Show("Activating Shield..", delegate
        {
            SpaceClient.Send(new BuyShieldRequest(SpaceClient.planet._id, shield.type), delegate(BuyShieldRequest request, ClientError error)
            {
                // On success the loading window closes; on failure it stays up with the server's
                // description as its close message.
                if (error == null)
                    LoadingWindow.Hide();
                else
                    LoadingWindow.SetCloseMessage(error.description);
            });
        });

    }

    private void HandleBuyButtonAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        //only selecting so force input is up
        if (action != InputElement.InputAction.Up)
            return;
        if (input.IsConsideredClick() == false)
            return;

        // When the planet's resources fall short, NotEnoughResourcesWindow is given
        // AttemptPurchase as its callback instead of the request being sent here.
        if (!(SpaceClient.planet.resources >= shield.cost))
            NotEnoughResourcesWindow.Show(shield.cost, AttemptPurchase);
        else
            AttemptPurchase();
    }
}

using UnityEngine;

public class ExternalShopItem : AdvertShopItem
{
    //take the user to a website to get an offer
    protected override void OnClick()
    {
        RemoteActionManager.HandleRemoteAction(new RemoteAction() { type = "external", payload = payload });
    }

    protected override void HandleNewSession()
    {
        // Offer type none means there is no offer to show.
        if (type == ShopFreeView.OfferType.none)
            Hide();
        else
            Show();
    }

    public override void OnDetailsUpdated()
    {
        base.OnDetailsUpdated();

        if (type == ShopFreeView.OfferType.none) Hide();
        else Show();
    }
}

/*
 * Free-nanite offer tile driven by ad events: it hides on each new session and after a click,
 * shows when FlurryHandler reports a received ad, and hides again when one fails.
 */
using System;

public class FlurryShopItem : AdvertShopItem
{
    public const string AD_SPACE = "Free Nanites";

    protected override void OnEnable()
    {
        base.OnEnable();
        // These subscriptions come on top of the base ones, so base.OnEnable and base.OnDisable
        // must still run.
        FlurryHandler.SpaceDidReceiveAd += new Action(OnDidReceiveAd);
        FlurryHandler.SpaceDidFailToReceiveAd += new Action(OnDidReceiveAdFailed);
    }

    protected override void OnClick()
    {
        //hide this item until an ad is received
        Hide();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        FlurryHandler.SpaceDidReceiveAd -= new Action(OnDidReceiveAd);
        FlurryHandler.SpaceDidFailToReceiveAd -= new Action(OnDidReceiveAdFailed);
    }

    protected override void HandleNewSession()
    {
        Hide();
    }

    private void OnDidReceiveAd()
    {
        Show();
    }

    private void OnDidReceiveAdFailed()
    {
        Hide();
    }
}

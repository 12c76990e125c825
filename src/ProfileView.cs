/*
 * Shows the signed-in player's profile: Refresh fills in the name, rating, level icon, rookie
 * points and profile button from SpaceClient, and it runs again after any store purchase succeeds
 * or fails. Update redraws the premium badge and the membership button label every frame, and the
 * membership and account alert buttons open their alert windows on UP.
 */
using UnityEngine;

public class ProfileView : SubWindow
{
    public TextMesh usernameText;
    public TextMesh ratingText;
    public InputElement accountAlertButton;
    public Button membershipButton;
    public TextMesh premiumText;
    public TextMesh membershipButtonText;
    public GeekSprite icon;

    public ProfileButton profileButton;

    public RookieIcon rookieIcon;

    public override void Refresh()
    {
        base.Refresh();

        membershipButton.Set(Button.State.Up, false);

        profileButton.SetId(new StringID(SpaceClient.user.username));

        usernameText.text = SpaceClient.user.username;
        // The rating goes through ThousandSeperate for display, and the icon sprite is picked from
        // the planet owner's level through UserRatingChart.
        ratingText.text = SpaceClient.planet.rank.currentTotalRating.ThousandSeperate();
        icon.SwapSprite(UserRatingChart.GetSpriteForLevel(SpaceClient.planet.ownerLevel));
        rookieIcon.SetPoints(SpaceClient.planet.rookiePoints);
    }

    void OnEnable()
    {
        membershipButton.input.inputAction += HandleMembershipButtonAction;

        StoreManager.OnPurchaseSuccess += HandlePurchaseSuccess;
        StoreManager.OnPurchaseFailed += HandlePurchaseFailed;

        // The account alert button is an InputElement itself, so its event is subscribed on it
        // directly rather than through an input member.
        accountAlertButton.inputAction += HandleAccountAlertButtonAction;
    }

    void HandleAccountAlertButtonAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.UP) return;
        AlertAccountWindow.Show();
    }

    void HandlePurchaseFailed(StorePurchase obj, string reason)
    {
        Refresh();
    }

    void HandlePurchaseSuccess(StorePurchase obj)
    {
        Refresh();

    }

    void OnDisable()
    {
        membershipButton.input.inputAction -= HandleMembershipButtonAction;

        StoreManager.OnPurchaseSuccess -= HandlePurchaseSuccess;
        StoreManager.OnPurchaseFailed -= HandlePurchaseFailed;

        accountAlertButton.inputAction -= HandleAccountAlertButtonAction;
    }

    void Update()
    {
        premiumText.gameObject.SetActive(SpaceClient.planet.IsPremium());
        membershipButtonText.text = SpaceClient.planet.IsPremium() ? "EXTEND" : "ACTIVATE";

        if (SpaceClient.planet.IsPremium())
        {
            System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(SpaceClient.GetSecondsBetween(SpaceClient.planet.premium));

            // Days are rounded up, so 129600 remaining seconds (1.5 days) shows as 2 Days left.
            premiumText.text = Mathf.CeilToInt((float)(timeSpan.TotalDays)) + " Days left.";
        }
    }

    void HandleMembershipButtonAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.UP) return;

        AlertEliteWindow.Show();
    }
}

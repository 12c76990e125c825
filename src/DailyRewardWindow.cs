/*
 * Shows the daily login reward for the user's current streak and redeems it. Refresh reads the
 * reward for consecutiveDays from the codex and closes the window when no reward is due or none is
 * defined. The redeem button sends a RedeemDailyRewardRequest behind a loading window and closes
 * both on success.
 */
using UnityEngine;

public class DailyRewardWindow : BaseWindow
{
    public Button redeemButton;
    public TextMesh metalText;
    public TextMesh gasText;
    public TextMesh nanitesText;
    public TextMesh dayText;

    public override void Refresh()
    {
        base.Refresh();

        ResourceCollection rewards = Codex.instance.GetDailyReward(SpaceClient.user.consecutiveDays);

        if (!SpaceClient.user.dailyReward || rewards == null)
        {
            this.CloseButtonPressed();
            return;
        }

        metalText.text = rewards.metal.ThousandSeperate();
        gasText.text = rewards.gas.ThousandSeperate();
        nanitesText.text = rewards.nanites.ThousandSeperate();
        // consecutiveDays is shown 1-based, so a value of 2 reads "Day: 3".
        dayText.text = "Day: " + (SpaceClient.user.consecutiveDays + 1).ThousandSeperate();
    }

    protected override void OnEnable ()
    {
        base.OnEnable();

        redeemButton.input.inputAction += HandleRedeemButtonAction;
    }

    void HandleRedeemButtonAction (InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.Release) return; 

        LoadingWindow.Show("Redeeming...", delegate
        {
            SpaceClient.Send<RedeemDailyRewardRequest>(new RedeemDailyRewardRequest(SpaceClient.planet._id), delegate(RedeemDailyRewardRequest request, ClientError error) 
            {
                // A failed request leaves the window open and shows the error.
                if (error != null)
                {
                    LoadingWindow.SetCloseMessage(error.description);
                    return;
                }
                this.CloseButtonPressed();
                LoadingWindow.Hide();
            });
        });
    }
    
    protected override void OnDisable ()
    {
        base.OnDisable();

        // Mirrors the subscription made in OnEnable.
        redeemButton.input.inputAction -= HandleRedeemButtonAction;
    }
}

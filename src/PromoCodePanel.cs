/*
 * Lets the player enter a promo code and redeem it with a RewardPromoCodeRequest; when the reply
 * arrives, the loading window's close message shows the server's redeem message or "Invalid code".
 */
using UnityEngine;
using SPACE;
using SPACE.Networking;

public class PromoCodePanel : MonoBehaviour 
{
	public TextInputElement codeInput;
	public InputElement submitButton;

	private void OnEnable()
	{
		submitButton.inputAction += HandleSubmitButtonAction;

        // Resets the field's text each time the panel is enabled.
        codeInput.SetText("xxxxxxxxxx", true);
	}

	private void HandleSubmitButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (!input.IsConsideredClick())
			return;
		
		//only selecting so force input is up
		if (action != InputElement.InputAction.Up)
			return;

		// Submission is dropped silently when not logged in, during a window transition, or when
		// the field fails its own validation.
		if (SpaceClient.isLoggedIn == false)
			return;

		if (WindowManager.defaultManager.isLoading)
			return;

		if(codeInput.Validate() == false)
			return;

		string code = codeInput.GetText();
		
		LoadingWindow.Show(delegate
		{
			SpaceClient.Send(new RewardPromoCodeRequest(code), delegate(RewardPromoCodeRequest request, ClientError error)
			                 {
				if(error == null)
				{
					LoadingWindow.SetCloseMessage(request.redeemMessage);

                    RawplotItem rp = new RawplotItem();
                    // The redemption is tracked with the user id and the code only when the
                    // settings define a "CodeRedeemed" item.
                    if (GameSettings.instance.definition.GetRawplotItem(ref rp, "CodeRedeemed"))
                    {
                        rp.stringParamOne = (string)SpaceClient.user._id;
                        rp.stringParamTwo = code;
                        Rawplot.Track(rp);
                    }
                }
				else
                {
                    // Every error, whatever its cause, shows this same message.
                    LoadingWindow.SetCloseMessage("Invalid code");
                }
            });
		});
	}

	private void OnDisable()
	{
		submitButton.inputAction -= HandleSubmitButtonAction;
	}
}

/*
 * Redeems a promo code and reads the reply's "redeemMessage" into a public field, even when an
 * error is reported.
 */
using UnityEngine;

public class RewardPromoCodeRequest : SpaceRequest {

    private string promoCode = string.Empty;

    public RewardPromoCodeRequest(string promoCode) {
        this.promoCode = promoCode;
    }

    public string redeemMessage;
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "reward.promoCode");
		form.Add("promoCode", promoCode);
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
        json.Get("redeemMessage", ref redeemMessage);
    }

}

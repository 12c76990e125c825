/*
 * Asks the server to generate a pending in-app purchase record for a user and product, then reads
 * back its requestID.
 */
using UnityEngine;


public class GeneratePendingIAPRequest : SpaceRequest {

    public string requestID;
	
	public GeneratePendingIAPRequest(string userId, string productId) {
        this.userId = userId;
        this.productId = productId;
	}

    public string userId { get; private set; }
    public string productId { get; private set; }
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "common.iap.generate");
        form.Add("userId", userId);
        form.Add("productId", productId);
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
		// Read whether or not error is set. Callers take requestID from the public field after
		// OnResult.
		json.Get("requestID", ref requestID);
	}
}

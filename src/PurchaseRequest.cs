/*
 * Submits a store receipt for a user's planet purchase and reads the server's purchase record into
 * state. The nested PurchaseInfo holds one such record, with its attempt count and redeemed and
 * valid flags. It can be filled from JSON and written back out as a JSON string.
 */
using System;
using UnityEngine;

public class PurchaseRequest : SpaceRequest {

	private StringID userId;
	private StringID planetId;
	private string receipt;
	public string type;
	
    public PurchaseState state = new PurchaseState();
	
	public PurchaseRequest(StringID userId, StringID planetId, string type, string receipt) {
		this.userId = userId;
		this.planetId = planetId;
		this.type = type;
		this.receipt = receipt;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "purchase");
		form.Add("planetId", planetId.ToString());
		form.Add("userId", userId.ToString());
		form.Add("type", type);
		form.Add("receipt", receipt);
        // Sent on every purchase as the literal string "true".
        form.Add("billingV3", "true");
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
		// The "purchase" object is read into state even when error is set.
		json.Get("purchase", ref state);
	}

    [Serializable]
    public class PurchaseInfo : IJSONEncodable, IJSONEntity {
        public StringID userid;
        public string type;
        public StringID planetId;
        public string receipt;
        public bool redeemed;
        public bool valid;
        public int attempts;

        /// <summary>
        /// Starts ten minutes before construction. Neither PopulateFromJSON nor ConvertToJSON
        /// touches it.
        /// </summary>
        public DateTime lastAttempt = DateTime.Now - TimeSpan.FromMinutes(10);

        public PurchaseInfo(StringID userid, StringID planetId, string type, string receipt) {
            this.userid = userid;
            this.type = type;
            this.planetId = planetId;
            this.receipt = receipt;
        }

        public PurchaseInfo(StringID userid, StringID planetId, string type) : this(userid, planetId, type, null) {
        }

        public PurchaseInfo() {
        }

        public void PopulateFromJSON(JSONWrapper json) {
            // userid and planetId are rebuilt from strings, using an empty string when the key is
            // missing. The remaining fields are read by reference through Get.
            userid = new StringID(json.GetString("userid", string.Empty));
            json.Get("type", ref type);
            planetId = new StringID(json.GetString("planetId", string.Empty));
            json.Get("receipt", ref receipt);
            json.Get("redeemed", ref redeemed);
            json.Get("valid", ref valid);
            json.Get("attempts", ref attempts);
        }

        public string ConvertToJSON() {
            // A null receipt, as the three-argument constructor leaves it, concatenates as nothing
            // and gives "receipt":"". For example, attempts 2, not redeemed and valid gives
            // {"attempts":2,...,"redeemed":false, "valid":true}.
            return "{\"attempts\":" + attempts + ",\"userid\":\"" + userid.ToString() + "\",\"type\":\"" + type + "\",\"planetId\":\"" + planetId.ToString() + "\",\"receipt\":\"" + receipt + "\",\"redeemed\":" + (redeemed ? "true" : "false") + ", \"valid\":" + (valid ? "true" : "false") + "}";
        }
    }
}

/*
 * Asks the server to create a pending in-app purchase for a user and product. The request sends
 * both ids as form fields and keeps the requestID the server returns.
 */
using DravaRel;
using UnityEngine;

namespace Client
{
	public class GeneratePendingIAPRequest : ClientRequest
	{
		public string requestID;

		public GeneratePendingIAPRequest (string userId, string productId)
		{
			this.userId = userId;
			this.productId = productId;
		}

		public string userId { get; private set; }
		public string productId { get; private set; }

		public override void OnResult(AuthWWW.Result result)
		{
			if (result.error == null) {
				// The field is set only when there is no error, so a failed call leaves it
				// unchanged, which is null for a new request.
				result.json.Get ("requestID",ref requestID);	
			}
		}

		public override string GetCommand ()
		{
			return "common.iap.generate";
		}

		public override void Populate (AuthWWWForm form)
		{
			form.Add("userId", userId);
			form.Add("productId", productId);
		}
	}
}

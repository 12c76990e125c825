// Stands in for the platform billing service (in-app purchases): every purchase is unpaid unless a test accepts it first.
using System;
using System.Collections.Generic;

namespace Device {
	public static class Billing {
		/// <summary>Store prices by product id; empty, so the game shows its "loading.." placeholder. A test may add some.</summary>
		public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

		static string acceptedReceipt;

		/// <summary>Test hook: the next purchase is paid and answered with this receipt.</summary>
		public static void AcceptNext(string receipt) {
			acceptedReceipt = receipt;
		}

		/// <summary>Returns the receipt of a paid purchase, or null when it was not paid (cancelled).</summary>
		public static string Buy(string productId) {
			string receipt = acceptedReceipt;
			acceptedReceipt = null;
			Console.WriteLine("[Billing] purchase " + productId + ": " + (receipt != null ? "paid" : "cancelled, unpaid"));
			return receipt;
		}
	}
}

// Stands in for the platform billing service (in-app purchases): every purchase is unpaid unless a test accepts it first.
using System;
using System.Collections.Generic;

namespace Device {
	public static class Billing {
		/// <summary>Store prices by product id, one for each product the game asks the store about.</summary>
		public static readonly Dictionary<string, string> prices = new Dictionary<string, string> {
			{ "small_nanites", "$0.99" }, { "medium_nanites", "$4.99" }, { "large_nanites", "$9.99" }, { "elite", "$9.99" },
			{ "huge_nanites", "$19.99" }, { "small_resources", "$1.99" }, { "massive_nanites", "$49.99" }, { "speed_bundle", "$2.99" }
		};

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

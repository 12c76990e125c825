// Stands in for the Facebook SDK: the player is never signed in, so a Facebook purchase fails.
using System;

namespace Device {
	public static class Facebook {
		public static bool Purchase(string productId, string url, string requestId) {
			Console.WriteLine("[Facebook] purchase " + productId + " (" + url + ", " + requestId + "): not signed in");
			return false;
		}
	}
}

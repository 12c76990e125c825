using Device;

/// <summary>
/// Purchases paid through Facebook; the answer comes through StoreManager's events.
/// </summary>
public static class StoreManagerFacebook {
	public static void MakePurchase(string productId, string url, string requestId) {
		if (!Facebook.Purchase(productId, url, requestId)) {
			StoreManager.instance.AddFailure(productId, "not signed in");
		}
	}
}

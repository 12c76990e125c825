using System;
using Device;

/// <summary>
/// Ad events for the "Free Nanites" ad space (FlurryShopItem.AD_SPACE).
/// </summary>
public static class FlurryHandler {
	public static event Action SpaceDidReceiveAd;

	/// <summary>
	/// A new listener asks the ad network for an ad and gets the answer at once, so no listener is
	/// kept.
	/// </summary>
	public static event Action SpaceDidFailToReceiveAd {
		add {
			if (!Ads.Fetch(FlurryShopItem.AD_SPACE)) {
				value();
			} else if (SpaceDidReceiveAd != null) {
				SpaceDidReceiveAd();
			}
		}
		remove {
		}
	}
}

using UnityEngine;

public class TapyjoyShopItem : AdvertShopItem {
	/// <summary>
	/// Hidden at the start of each new session.
	/// </summary>
	protected override void HandleNewSession () {
		Hide();
	}

	protected override void OnClick ()
	{
		// Nothing tapjoy is handled via callback.
	}
}

/*
 * An advert item that hides itself on Start, does nothing on click, and does not hide on a new
 * session.
 */
using UnityEngine;

public class VungleShopItem : AdvertShopItem {
	protected override void OnClick ()
	{
	}

	protected override void HandleNewSession () {
		// Don't hide
	}

	protected override void Start() {
		base.Start();
		Hide();
	}
}

/*
 * Fills two advert offer slots from game settings and shows only those two panels side by side.
 * Each slot's offer type picks its dedicated panel, or a generic one for none or external. Its
 * texts and payload come from keys prefixed offer1 or offer2. Refresh runs again whenever game
 * settings update while the view is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopFreeView : SubWindow {

	public enum OfferType {
		none,
		tapjoy,
		flurry,
		vungle,
		external,
	}
	
	public AdvertShopItem tapjoyItem;
	public AdvertShopItem flurryItem;
	public AdvertShopItem vungleItem;
	public AdvertShopItem genericItem1;
	public AdvertShopItem genericItem2;

	void OnEnable () {
		GameSettings.gameSettingsUpdated += Refresh;
	}
	
	void OnDisable () {
		GameSettings.gameSettingsUpdated -= Refresh;
	}
	
	public override void Refresh ()
	{
		base.Refresh ();
		JSONWrapper json = GameSettings.instance.definition.data;
		OfferType type1 = json.GetEnum<OfferType>("offer1Type", OfferType.tapjoy);
		OfferType type2 = json.GetEnum<OfferType>("offer2Type", OfferType.flurry);
		// Types without a dedicated panel, none and external, fall back to the generic panels.
		AdvertShopItem panel1 = GetOfferPanel(type1) ?? genericItem1;
		AdvertShopItem panel2 = GetOfferPanel(type2) ?? genericItem2;
		SetOfferText(panel1, type1, json, "offer1");
		SetOfferText(panel2, type2, json, "offer2");

		List<AdvertShopItem> allItems = new List<AdvertShopItem>{
			tapjoyItem, flurryItem, vungleItem, genericItem1, genericItem2
		};
		List<AdvertShopItem> activeItems = new List<AdvertShopItem>{
			panel1, panel2
		};
		
		ActivateItems(allItems, activeItems);
	}
	
	void ActivateItems(	List<AdvertShopItem> all,
	                   	List<AdvertShopItem> activeItems) {
		// Every panel is hidden unless it is in the active list.
		all.ForEach(item => item.gameObject.SetActive(activeItems.Contains(item)));
		float width = 7f;
		// Panels are 7 apart and start half the total width to the left. x starts at -7, so the
		// first increment yields 0; two panels land at -7 and 0.
		float offset = -activeItems.Count * width * 0.5f;
		float x = -width;
		activeItems.ForEach(item => item.transform.localPosition = new Vector3(offset + (x += width), 1f, 0f));
	}
	
	void SetOfferText(AdvertShopItem panel, OfferType type, JSONWrapper json, string id) {
		panel.titleText.text = json.GetString(id + "Title", "Free Nanites");
		panel.bodyText.text = json.GetString(id + "Text1", "Sorry!");
		panel.smallText.text = json.GetString(id+ "Text2", "There are no offers\nright now.");
		panel.buttonText.text = json.GetString(id + "Button", "Text1");
		panel.unavailableText.text = json.GetString(id + "Unavailable", "Check back later.");
		// The payload falls back to the more-games URL from settings.
		panel.payload = json.GetString(id + "Payload", (string)GameSettings.instance.definition.moreGamesURL);
		panel.type = type;
	}
	
	AdvertShopItem GetOfferPanel(OfferType type) {
		switch(type) {
		case OfferType.tapjoy:
			return tapjoyItem;
		case OfferType.flurry:
			return flurryItem;
		case OfferType.vungle:
			return vungleItem;
		default:
			return null;
		}
	}
}

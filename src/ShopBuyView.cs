/*
 * Lays out the active shop items in a horizontal row, sizes the scroll area to them with padding,
 * and centers the scroll on the first refresh only.
 */
using UnityEngine;

public class ShopBuyView : SubWindow {
	public ScrollArea scrollArea;
	public GameObject speedBundlePanel;
	public float itemWidth;
	public GameObject[] items;
	public GameObject facebookWarning, container;

	bool isFirst = true;
	public override void Refresh ()
	{
		base.Refresh ();
		// The setting toggles the panel before layout, because only active items take a slot
		// below.
		if (GameSettings.instance.definition.data.GetBool("speed_bundle_enabled", false)) {
			speedBundlePanel.SetActive(true);
		} else {
			speedBundlePanel.SetActive(false);
		}
		float push = 0f;
		foreach (GameObject go in items) {
			if (go.activeSelf) {
				go.transform.localPosition = new Vector3(push, 0f, 0f);
				push += itemWidth;
			}
		}
		// Padding is 0.4 of an item's width on each side. For example, three items 5 wide span 15,
		// so the content is 19 wide and starts at -2.
		float endPadding = itemWidth * 0.4f;
		
		scrollArea.contentExtents.width = push + endPadding * 2f;
		scrollArea.contentExtents.x = -endPadding;
		if (isFirst) {
			isFirst = false;
			scrollArea.ScrollToHorizontal(0.5f);
		}
	}
}

/*
 * Lays out one BuyShieldPanel per Codex shield in a horizontal row, reusing the template panel for
 * the first entry and cloning it for the rest, then places the holiday panel after them.
 */
using UnityEngine;
using System.Collections.Generic;
using SPACE;
using SPACE.Networking;

public class BuyShieldsView : SubWindow
{
	public GameObject panel;
	public GameObject holidayPanel;
	public ScrollArea scrollArea;

	public float width;
	public float height;

	public List<GameObject> currentItems = new List<GameObject>();

	public override void Refresh()
	{
		base.Refresh ();

		List<Shield> shields = Codex.instance.GetShields();

		// Clones from the previous Refresh are destroyed, but the template panel is kept because
		// it is reused as entry 0.
		currentItems.FindAll(delegate(GameObject obj) {
			return obj != panel;
		}).ForEach(delegate(GameObject obj) {
			Destroy(obj);
		});
        currentItems.Clear();

		int index = 0;

		foreach(Shield shield in shields)
		{
			GameObject go = (index == 0 ? panel : Instantiate(panel));
			go.SetActive(true);
			go.SetActive(true);
			go.transform.parent = panel.transform.parent;
			BuyShieldPanel shieldPanel = go.GetComponent<BuyShieldPanel>();
			shieldPanel.Set(shield);
			Add(go, index);
			currentItems.Add(go);
			index++;
		} 
		Add(holidayPanel, index);
	}

	void Add (GameObject go, int x)
	{
		go.transform.localPosition = panel.transform.localPosition + new Vector3(width * x, 0, 0);
		// Content width follows the item just placed, and the holiday panel is placed last, so it
		// sets the final width; with width 200, a template at x 0 and the holiday at index 3, the
		// width becomes 800.
		scrollArea.contentExtents.width = Mathf.Abs(go.transform.localPosition.x) + width;
	}
}

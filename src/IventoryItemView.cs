/*
 * Lays out one InventoryPanel per inventory item in a horizontal row, reusing the template for the
 * first item and cloning it for the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class IventoryItemView : SubWindow { 
	public GameObject panel;
	public ScrollArea scrollArea;

	public List<GameObject> currentItems = new List<GameObject>();

	public float width, height;

	public override void Refresh ()
	{
		base.Refresh ();

		List<InventoryItem> items = Codex.instance.GetInventoryItems ();

		// first destroy gameobjects
		currentItems.FindAll (obj=>obj!=panel).ForEach(obj=>Destroy(obj));
		currentItems.Clear ();
		
		int itemIndex = 0;
		foreach(InventoryItem item in items){

			GameObject obj;
			if(itemIndex==0) // use current
				obj = panel;
			else{
				obj = GameObject.Instantiate(panel);
				obj.transform.parent = panel.transform.parent;
			}

			InventoryPanel itemPanel = obj.GetComponent<InventoryPanel>();
			itemPanel.item = item;
			itemPanel.Refresh();
						
			int column = itemIndex;
			int row = 0;
			
			// The first item sits at the template's position, and each later one one width further
			// right.
			obj.transform.localPosition = panel.transform.localPosition + new Vector3(width*column,-height*row,0);

			currentItems.Add(obj);
			scrollArea.contentExtents.width = Mathf.Abs(obj.transform.localPosition.x)+width*2;
			
			itemIndex++;
		}
	}

}

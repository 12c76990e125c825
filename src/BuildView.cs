/*
 * Fills a horizontal strip with one build panel for each ship type except fighters, running once
 * in Awake. Each panel is cloned from the template prefab under the template's parent, and the
 * scroll area is widened to fit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildView : SubWindow {
	public ScrollArea scrollArea;
	public GameObject prefab;
	public float width,height;

	public CameraInputHandler scrollCamera;

	void Awake(){
		int index = 0;
		
		List<ShipInfo> ships = ShipInfo.GetList ();

		foreach (ShipInfo ship in ships) {
			if(ship.type ==  Ship.Type.Fighter){ 			// no fighter build
				continue;
			}

			index++;

			GameObject obj = GameObject.Instantiate(prefab);
			obj.SetActive(true);
			obj.transform.parent = prefab.transform.parent;

			
			
			// Index is incremented before it is used, so the first clone sits at column 1, one
			// width right of the template. With width 3, the clones land at x offsets 3, 6, 9 and
			// so on; row stays 0.
			int column = index;
			int row = 0;
			
			obj.transform.localPosition = prefab.transform.localPosition + new Vector3(width*column,-height*row,0);
			obj.GetComponentInChildren<ShipBuildPanel>().type = ship.type;
			obj.GetComponentInChildren<ShipPrefab>().type = ship.type;
			// This is recomputed for every clone, so the last clone decides: its x position plus
			// two panel widths.
			scrollArea.contentExtents.width = Mathf.Abs(obj.transform.localPosition.x)+width*2;
		}
	}

}

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SPACE;
using SPACE.Networking;

/// <summary>
/// Lays out one research panel per research type in a single horizontal row.
/// </summary>
public class ResearchView : SubWindow {

	public ScrollArea scrollArea;

	public GameObject prefab;

	public float height;
	public float width;

	//layout the display of all those different research types for a given planet
	private void Awake()
	{
		int column = 0;
		//foreach type, create a display item for it at the appropriate coordinate
		List<Enum> values = new List<Enum>(Enum.GetValues(typeof(Research.Type)).Cast<Enum>());
		for (int i = 0; i < values.Count; i++)
		{
			// None and Mining are not buyable research, so they get no panel and take no column.
			if ((Research.Type)values[i] == Research.Type.None || (Research.Type)values[i] == Research.Type.Mining)
				continue;
			
			// Incremented before placement, so the first panel sits one width right of the
			// prefab's own position.
			column++;
			
			GameObject go = Instantiate(prefab);
			go.SetActive(true);
			go.transform.parent = prefab.transform.parent;

			int x = column;
			int y = 0;

			go.transform.localPosition = prefab.transform.localPosition + new Vector3(width * x , -height * y, 0);
			go.GetComponentInChildren<ResearchPanel>().type =(Research.Type)values[i];
		
			// Each panel widens the scroll area to reach past its right edge, so the last one sets
			// the final width.
			scrollArea.contentExtents.width = Mathf.Abs(go.transform.localPosition.x) + width;
		}

	}
}

/*
 * Rebuilds a scrolling list of announcements from Codex on every Refresh. HasSeen uses PlayerPrefs
 * to record whether the current codex version's announcements were marked seen: setting it true
 * stores that version and false stores 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnnouncementsWindow : BaseWindow {

	public static bool HasSeen {
		get { return PlayerPrefs.GetInt("AnnouncementsWindowSeenVersion", 0) == SpaceClient.codexVersion; }
		set { PlayerPrefs.SetInt("AnnouncementsWindowSeenVersion", value == true ? SpaceClient.codexVersion : 0); }
	}
	
	public GameObject prefab;
	public ScrollArea container;
	
	private List<GameObject> currentItems = new List<GameObject>();
	
	public override void Refresh (){
		base.Refresh ();

		// Old rows are destroyed first so that repeated refreshes do not stack duplicates.
		currentItems.ForEach((obj) => { Destroy(obj); } );
		currentItems.Clear();
		
		float yShift = 0;
		
		foreach(Announcement announcement in Codex.instance.GetAnnouncements()){
			
			GameObject obj = Instantiate (prefab);
			obj.SetActive(true);
			obj.transform.parent = prefab.transform.parent;
			obj.transform.position = prefab.transform.position + new Vector3(0, yShift);
			
			// The Message child gets the wrapped text, and the TextMesh on the row itself gets the
			// date.
			obj.transform.FindChild("Message").GetComponent<TextMesh>().text = announcement.message.Wrap(60).ToIconString(obj.GetComponentInChildren<TextMesh>().GetComponent<Renderer>());
			obj.GetComponent<TextMesh>().text = announcement.dateAdded;
			
			Vector3 extents;
			Vector3 center;
			QuadData.Bounds(obj.transform, out center, out extents);
			
			// Each row starts below the previous one by that row's y extent plus a gap of 0.1.
			yShift -= extents.y + 0.1f;
			
			currentItems.Add(obj);
			
			// The content reaches 4 below the last row but is never less than 8.09 deep: with
			// yShift -1 it stays at -8.09, and with -6 it becomes -10 with height 10.
			container.contentExtents.y = Mathf.Min(yShift -4.0f, -8.09f);
			container.contentExtents.height = -container.contentExtents.y;
		}
	}
}

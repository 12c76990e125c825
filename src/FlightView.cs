/*
 * Lists every fleet on the planet as cloned FleetPanel rows and shows the player's own fleet count
 * against the cap. Two static timestamps track incoming fleets: Show records the latest seen, and
 * hasSeenIncoming compares against it.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlightView : SubWindow {
	
	public TextMesh activeCountText;
	public GameObject item;
	public GameObject noFleets;

	public ScrollArea scrollArea;

	List<GameObject> current = new List<GameObject>();

	/// <summary>
	/// Advances latestIncomingFleet to the latest arrival among foreign fleets. With none, it
	/// resets to lastSeenFleet, so the getter returns true.
	/// </summary>
	public static bool hasSeenIncoming{
		get{
			if(SpaceClient.planet.fleets.FindAll(obj=> obj.owner != SpaceClient.user._id).Count == 0)
			{
				latestIncomingFleet = new MongoDate(lastSeenFleet.sec);
			}else{
				
				// get the latest
				SpaceClient.planet.fleets.FindAll(obj=> obj.owner != SpaceClient.user._id).ForEach(obj=>{
					latestIncomingFleet = latestIncomingFleet.sec < obj.end.sec?new MongoDate(obj.end.sec):new MongoDate(latestIncomingFleet.sec);
				});
			}
			return lastSeenFleet.sec == latestIncomingFleet.sec;
		}
	}

	static MongoDate latestIncomingFleet = new MongoDate (0);
	static MongoDate lastSeenFleet = new MongoDate (0);

	public override void Refresh ()
	{
		base.Refresh ();


		// Old rows are destroyed before rebuilding so repeated refreshes do not duplicate them.
		foreach(var obj in current){
			Destroy(obj);
		}
		current.Clear ();

		foreach (Fleet fleet in SpaceClient.planet.fleets) {
			GameObject obj = GameObject.Instantiate(item);
			obj.SetActive(true);
			obj.transform.parent = item.transform.parent;
			
			FleetPanel panel = obj.GetComponent<FleetPanel>();
			obj.transform.position = item.transform.position;

			panel.SetFleet(fleet);


			// Each row sits 1.8 below the previous one; the third row is at -3.6.
			obj.transform.localPosition -= new Vector3(0,current.Count*1.8f,0);

			current.Add(obj);
			// Height is at least the visible bounds and leaves one spare row. A negative y makes
			// the content extend downward.
			scrollArea.contentExtents.height = Mathf.Max(scrollArea.boundExtents.height,(current.Count+1)*1.8f);
			scrollArea.contentExtents.y = -scrollArea.contentExtents.height;
		}

		noFleets.SetActive(SpaceClient.planet.fleets.Count==0);

		// The cap is the default count plus the floored fleetCap bonus.
		int maxFleets = Codex.instance.DEFAULT_FLEET_COUNT+Mathf.FloorToInt(SpaceClient.planet.GetBonus("fleetCap"));
		activeCountText.text = "Active Fleets: "+SpaceClient.planet.fleets.FindAll(obj=> obj.owner == SpaceClient.user._id).Count+"/"+maxFleets.ThousandSeperate();

	}

	public override void Show ()
	{
		base.Show ();

		// The template stays hidden; each clone is activated individually in Refresh.
		item.SetActive (false);

		lastSeenFleet = new MongoDate(latestIncomingFleet.sec);

	}
}

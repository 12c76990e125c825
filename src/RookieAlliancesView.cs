/*
 * Lists rookie alliances with their name, profile link and rookie points. Show asks for the
 * leaderboard each time. A successful reply destroys the previous rows and builds one row per
 * alliance under the prefab's parent. A failed reply leaves the old rows as they were.
 */
using UnityEngine;
using System.Collections.Generic;

public class RookieAllianceItem : MonoBehaviour {
	public TextMesh nameText;
	public ProfileButton profile;
	public TextMesh pointsText;
	
	public void Set(Alliance alliance) {
		nameText.text = alliance.name;
		profile.SetId( alliance._id );
		
		pointsText.text = alliance.rookiePoints.ToString();
	}
}

/// <summary>
/// Rookie alliance leaderboard, asked for and rebuilt from scratch on each showing.
/// </summary>
public class RookieAlliancesView : SubWindow {
	public RookieAllianceItem prefab;
	public ScrollArea container;
	
	List<RookieAllianceItem> items = new List<RookieAllianceItem>();
	
	override public void Show() {
		base.Show();

		SpaceClient.Send(new AllianceRookieLeaderboardRequest(), LeaderboardLoaded);
		
	}
	
	void LeaderboardLoaded (AllianceRookieLeaderboardRequest request, ClientError error){
		if(error == null)
			Load(request.leaderboard);
	}
	
	void Load(List<Alliance> alliances) {
		
		// Old rows are destroyed rather than reused, so each load starts from an empty list.
		foreach(RookieAllianceItem item in items)
			GameObject.Destroy(item.gameObject);
		
		items.Clear();
		
		container.ScrollToTop();
		
		foreach(Alliance alliance in alliances) {
			// Each row is a clone of the prefab and is activated after being filled.
			GameObject row =  GameObject.Instantiate(prefab.gameObject);
			RookieAllianceItem item = row.GetComponent<RookieAllianceItem>();
			item.Set( alliance );
			
			row.SetActive( true );
			row.transform.parent = prefab.transform.parent;
			// The offset uses the count before this row is added, so row 0 sits on the prefab and
			// row 3 sits 3.9 units below it.
			row.transform.position = prefab.transform.position + new Vector3( 0, -items.Count * 1.3f, 0 );
			
			items.Add ( item );
			
			// Height grows to the last row's depth plus one row spacing of 1.3.
			container.contentExtents.height = Mathf.Abs(row.transform.localPosition.y) + 1.3f;
			container.contentExtents.y = -container.contentExtents.height;
			
		}
	}
	
}

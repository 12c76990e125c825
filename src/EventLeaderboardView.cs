/*
 * Pages through the current event's leaderboard, 50 entries per page, for users or alliances
 * depending on the event. Reload first checks a static time-limited cache keyed by mode and page.
 * On a miss it turns pagination off and sends a request. The reply is cached for 60 seconds and
 * also updates the stored page limit. Load fills reused or new rows, marking the player's own name
 * or alliance in red and extending the scroll area. Every frame the active, inactive and
 * calculating containers are swapped according to event end times.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventLeaderboardView : PaginatedWindow {
	/// <summary>
	/// Seconds a fetched page stays valid in the cache.
	/// </summary>
	public const double CACHE_TTL = 60d;
	public const int ItemsPerPage = 50;
	/// <summary>
	/// The last page index, kept in player prefs. It is 3 until a server reply replaces it.
	/// </summary>
	public DefaultedPlayerPrefInt _maxPages = new DefaultedPlayerPrefInt("EventLeaderboardMaxStatic", 3);

	public GameObject smallLoader;
	public ScrollArea container;

	public GameObject		eventActive;
	public GameObject		eventInActive;
	public GameObject		caclulatingContainer;

	/// <summary>
	/// Static, so cached pages outlive this view when it is destroyed and created again.
	/// </summary>
	public static TTLCollection<List<EventEntry>> cache = new TTLCollection<List<EventEntry>>( true );
	
	void Awake() {
		// Turns on row reuse, which Load depends on through ReuseItem.
		reuseItems = true;
	}

	void Update(){
		ShowContainers();
	}

	void ShowContainers(){


		// Any event within 300 seconds of its end date, before or after it, counts as being
		// calculated; Abs covers both sides. While that holds, only the calculating container is
		// shown.
		bool isCalculating = EventsManager.events.Exists( e => Mathf.Abs( e.endDate.GetSecondsBetween() ) < 300 );

		eventActive.SetActive(!isCalculating && EventsManager.CurrentEvent() != null );
		eventInActive.SetActive(!isCalculating && EventsManager.CurrentEvent() == null );
		caclulatingContainer.SetActive(isCalculating);

	}

	
	protected override void Reload () {

		// Clamped so that a negative stored value never becomes a negative page limit.
		maxPages = Mathf.Max( 0, _maxPages.current );

		base.Reload();

		ShowContainers();

		// With no current event nothing is fetched; only the containers are updated.
		if( EventsManager.CurrentEvent() != null ) {
			bool isAlliance = EventsManager.CurrentEvent().isAlliance;
			smallLoader.SetActive(true);
			container.gameObject.SetActive(false);
			
			// Keys look like "user_2" or "alliance_0", so the two modes never read each other's
			// pages.
			TTLData<List<EventEntry>> result = cache.Get( (isAlliance ? "alliance_" : "user_") + page.ToString() );
			if( result != null ) {
				Load( result.data, isAlliance );
			} else {
				// Pagination stays off until the callback runs. The callback turns it back on
				// whether or not the request failed.
				paginationActive = false;
				SpaceClient.Send(new EventLeaderboardFilter( page ), delegate(EventLeaderboardFilter request, ClientError error) {
					if( this == null )
						return; // this has been destroyed because switched views
					
					paginationActive = true;
					if( error == null ) {
						cache.Set( (isAlliance ? "alliance_" : "user_") + request.page.ToString(), new TTLData<List<EventEntry>>(request.leaderboard, CACHE_TTL) );
						// Pages are zero-based, so max 250 entries at 50 per page gives a last
						// page index of (250-1)/50 = 4; the value is also saved for later sessions.
						maxPages = Mathf.Max(0, _maxPages.current = ((request.max - 1) / ItemsPerPage));
					}

					// The page comes from the request that answered, not from whatever the field
					// holds when the reply arrives.
					page = request.page;
					Load( request.leaderboard, isAlliance );
				} );
			}
		}

	}
	
	void Load( IList<EventEntry> data, bool isAlliance ) {
		
		container.ScrollToTop();

		for( int j = 0; j < data.Count; j++ ) {
			EventEntry entry = data[j];

			GameObject row = ReuseItem() ?? GameObject.Instantiate (item);
			row.SetActive( true );
			EventLeaderboardItem leaderboardItem = row.GetComponent<EventLeaderboardItem>();
			// Rank counts across all pages: on page 2, the third row is 2*50+3 = 103.
			leaderboardItem.rankText.text = ((page*ItemsPerPage)+(j+1)).ThousandSeperate();
			if( isAlliance ) {
				string playerAlliance = SpaceClient.planet.alliance != null ? SpaceClient.planet.alliance.name.ToString() : string.Empty;
				leaderboardItem.nameText.text = entry._id == playerAlliance ? entry._id.ToString().SetRed() : entry._id.ToString();
			} else {
				leaderboardItem.nameText.text = (entry._id == (string)SpaceClient.user._id) ? entry._id.ToString().SetRed() : entry._id.ToString();
			}

			leaderboardItem.profile.SetId( new StringID( entry._id ) );
						
			leaderboardItem.ratingText.text = entry.value.ThousandSeperate();
			leaderboardItem.profile.profileType = isAlliance ? ProfileButton.ProfileType.Alliance : ProfileButton.ProfileType.User;
				
			AddItem( row, -1.2f );
			
			// Content height follows the row just placed, plus one unit of margin. y is set to the
			// negative height so the extents run downward from the top.
			container.contentExtents.height = Mathf.Abs(row.transform.localPosition.y) + 1.0f;
			container.contentExtents.y = -container.contentExtents.height;
		}
		
		smallLoader.SetActive(false);
		container.gameObject.SetActive(true);
	}


	
}

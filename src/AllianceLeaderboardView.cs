/*
 * Shows a paged alliance leaderboard, seven rows per page, and reuses row objects between pages.
 * Reload first looks in a static cache keyed by the page number as a string and renders a hit at
 * once. On a miss it turns pagination off, sends a leaderboard request and, in the reply callback,
 * caches the rows for 120 seconds, saves the last page index to a player pref and renders them.
 * Show loads that saved index into maxPages before the base window shows, so paging starts from
 * the last known size before any reply arrives.
 */
using System.Collections.Generic;

using UnityEngine;

using SpaceAPI.Database;

public class AllianceLeaderboardView : PaginatedWindow {
	public const int PAGE_SIZE = 7;
    public const double CACHE_TTL = 120;

    /// <summary>
    /// Static, so cached pages outlive any one view instance; each entry is keyed by the page
    /// number as a string, such as "3".
    /// </summary>
    public static TTLCollection<List<Alliance>> cache = new TTLCollection<List<Alliance>>(true);

    public GameObject smallLoader;
    /// <summary>
    /// Persisted last page index under the pref key "AllianceLeaderboardMax", starting at 1 until a
    /// reply overwrites it.
    /// </summary>
    public DefaultedPlayerPrefInt _maxPages = new DefaultedPlayerPrefInt("AllianceLeaderboardMax", 1);

    void Awake () {
        reuseItems = true;
    }

    public override void Show () {
        maxPages = _maxPages.current;
        base.Show();
    }

    protected override void Reload () {
        base.Reload ();

		smallLoader.SetActive(true);

        TTLData<List<Alliance>> cached = cache.Get(page+"");
        if(cached != null) {
            Load(cached.data);
        } else { 
    		paginationActive = false;

            SpaceClient.Send(new AllianceLeaderboardRequest(page, PAGE_SIZE), (AllianceLeaderboardRequest request, ClientError error) => {
                // A destroyed Unity object compares equal to null, so a reply that arrives after
                // the view is gone is dropped before any field is touched.
                if(this == null) {
                    return;
                }
				// Pagination is turned back on whether or not the request failed; on error the
				// cache and maxPages are left as they were.
				paginationActive = true;
                if(error == null) {
                    cache.Set(request.page+"", new TTLData<List<Alliance>>(request.leaderboard, CACHE_TTL));
					// The last page index: with max=50, floor(49/7) = 7.
					maxPages = _maxPages.current = Mathf.Max(0, Mathf.FloorToInt((request.max-1) / (float)PAGE_SIZE));
                }
				// The page comes from the request, so the rank numbers in Load match the page that
				// was actually fetched.
				page = request.page;
                Load(request.leaderboard);
            });
        }
	}

    void Load(List<Alliance> data) {
        for(int i = 0; i < data.Count; i++) {
            var alliance = data[i];
            var item = ReuseItem() ?? Instantiate<GameObject>(this.item);
            item.SetActive(true);
            var leaderboardItem = item.GetComponent<LeadboardItem>();

            // One-based overall rank: on page 2, row i = 3 gives 2*7+3+1 = 18.
            leaderboardItem.rankText.text = (page*PAGE_SIZE+ i+1).ThousandSeperate();
            leaderboardItem.nameText.text = alliance.name.SetGreen();
            leaderboardItem.profile.profileType = ProfileButton.ProfileType.Alliance;
            leaderboardItem.profile.SetId(alliance._id);
            
            leaderboardItem.ratingText.text = alliance.rank.currentRating.ThousandSeperate();
            
            bool isNew;
            // Gets the zero-based position (17 for that row); a positive diff shows the up arrow
            // with its number, a negative one the down arrow, zero the "same" marker with empty
            // text, and isNew only the new marker.
            int rankDiff = alliance.rank.GetMovementFrom(page*PAGE_SIZE+i, out isNew);
            if(isNew) {
                leaderboardItem.movementText.text = string.Empty;
                leaderboardItem.movementDown.gameObject.SetActive(false);
                leaderboardItem.movementNew.gameObject.SetActive(true);
                leaderboardItem.movementUp.gameObject.SetActive(false);
                leaderboardItem.movementSame.gameObject.SetActive(false);
            } else {
                leaderboardItem.movementText.text = rankDiff == 0 ? string.Empty : rankDiff.ThousandSeperate();
                leaderboardItem.movementDown.gameObject.SetActive(rankDiff < 0);
                leaderboardItem.movementNew.gameObject.SetActive(false);
                leaderboardItem.movementUp.gameObject.SetActive(rankDiff > 0);
                leaderboardItem.movementSame.gameObject.SetActive(rankDiff == 0);
            }
            
			AddItem(item, -1.1f);
        }
	    // Runs on both the cached and the fetched path, so the loader hides once the page's rows
	    // are added.
	    smallLoader.SetActive(false);
	}
}

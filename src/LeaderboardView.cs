/*
 * Shows a paged planet leaderboard, seven rows per page. Reload uses a static per-page cache with
 * a 60-second lifetime or requests the page; the reply saves the last page index to a player pref,
 * and Show loads that index before the base window shows. Unlike the alliance board, every row is
 * a new instance and also shows a level icon and, where the row has one, an elite marker for
 * premium planets.
 */
using System.Collections.Generic;

using UnityEngine;

using SpaceAPI.Database;

public class LeaderboardView : PaginatedWindow {
	public const int PAGE_SIZE = 7;
    public const double CACHE_TTL = 60;

	public static TTLCollection<List<Planet>> cache = new TTLCollection<List<Planet>>(true);

    public GameObject smallLoader;
    /// <summary>
    /// Persisted last page index under "LeaderboardMax", starting at 1.
    /// </summary>
    public DefaultedPlayerPrefInt _maxPages = new DefaultedPlayerPrefInt("LeaderboardMax", 1);

    public override void Show () {
        maxPages = _maxPages.current;
        base.Show();
    }

    protected override void Reload () {
        base.Reload ();

		smallLoader.SetActive(true);

        TTLData<List<Planet>> cached = cache.Get(page+"");
        if(cached != null) {
            Load(cached.data);
        } else { 
    		paginationActive = false;

            SpaceClient.Send(new PlanetLeaderboardRequest(page, PAGE_SIZE), (PlanetLeaderboardRequest request, ClientError error) => {
                // Drops replies that arrive after the view has been destroyed.
                if(this == null) {
                    return;
                }
				// Turned back on even after an error; only a success updates the cache and
				// maxPages.
				paginationActive = true;
                if(error == null) {
                    cache.Set(request.page+"", new TTLData<List<Planet>>(request.leaderboard, CACHE_TTL));
					// The last page index, as on the alliance board: with max=50, floor(49/7) = 7.
					maxPages = _maxPages.current = Mathf.Max(0, Mathf.FloorToInt((request.max-1) / (float)PAGE_SIZE));
                }
				// Rank numbers in Load follow the page that was fetched.
				page = request.page;
                Load(request.leaderboard);
            });
        }
	}

    void Load(List<Planet> data) {
        for(int i = 0; i < data.Count; i++) {
            var planet = data[i];
            var item = Instantiate(this.item);
            item.SetActive(true);
            var leaderboardItem = item.GetComponent<LeadboardItem>();

            // One-based overall rank: page 1, row 0 gives 1*7+0+1 = 8.
            leaderboardItem.rankText.text = (page*PAGE_SIZE+ i+1).ThousandSeperate();
            leaderboardItem.nameText.text = planet.owner.ToString().SetGreen();
            leaderboardItem.profile.SetId(planet.owner);

            leaderboardItem.ratingText.text = planet.rank.currentRating.ThousandSeperate();

            bool isNew;
            // Zero-based position is 7 for that row; positive, negative and zero diffs show the
            // up, down and same markers, and isNew shows only the new marker.
            int rankDiff = planet.rank.GetMovementFrom(page*PAGE_SIZE+i, out isNew);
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

            // The icon comes from the owner's level.
            leaderboardItem.iconSprite.SwapSprite(UserRatingChart.GetSpriteForLevel(planet.ownerLevel));

			// Not every row prefab has an elite object, so it is set only where one exists.
			if(leaderboardItem.elite != null) leaderboardItem.elite.SetActive(planet.IsPremium());
            
			AddItem(item, -1.1f);
        }
	    // Hides the loader on both the cached and the fetched path.
	    smallLoader.SetActive(false);
	}
}

/*
 * Shows a ten-page medal leaderboard of planets. CommanderLeaderboardItem fills one row with rank,
 * owner, one count per medal slot and total commander experience. The view reads a static per-page
 * cache with a 600-second lifetime or requests the page, and the reply also sets perPage, which
 * drives the rank offset. Load hides the back and next buttons at the ends, resizes the scroll
 * area to fit the rows, and shows the container again once loading is done.
 */
using System.Collections.Generic;

using UnityEngine;

using SpaceAPI.Database;

public class CommanderLeaderboardItem : MonoBehaviour {
    public TextMesh rankText;
    public TextMesh nameText;
    public ProfileButton profile;

    public List<TextMesh> medalCounts;

    public TextMesh totalText;

    /// <summary>
    /// The i-th TextMesh in medalCounts shows GetMedalCount(i), so the number of medal slots shown
    /// equals the list's length.
    /// </summary>
    public void Set(int rank, Planet planet) {
        rankText.text = rank.ThousandSeperate();
        nameText.text = planet.owner.ToString();
        profile.SetId(planet.owner);

        for(int i = 0; i < medalCounts.Count; i++) {
            medalCounts[i].text = planet.GetMedalCount(i).ThousandSeperate();
        }

        totalText.text = planet.commanders.totalExp.ThousandSeperate();
    }
}

public class CommanderLeaderboardView : PaginatedWindow {
    public GameObject smallLoader;
    public ScrollArea container;

    public int perPage;

	public const double CACHE_TTL = 600;

	public static TTLCollection<List<Planet>> cache = new TTLCollection<List<Planet>>(true);

    void Awake () {
        reuseItems = true;
    }

    protected override void Reload () {
        // Reset on every reload, so pages run from 0 to 9 whatever the server returns.
        maxPages = 9;
        base.Reload();

        smallLoader.SetActive(true);
        // The list stays hidden while loading and reappears at the end of Load.
        container.gameObject.SetActive(false);

        TTLData<List<Planet>> cached = cache.Get(page+"");
        if(cached != null) {
            Load(cached.data);
        } else { 
    		paginationActive = false;

            SpaceClient.Send(new CommanderLeaderboardRequest(page), (CommanderLeaderboardRequest request, ClientError error) => {
                if(this == null) {
                    return;
                }
				paginationActive = true;
                if(error == null) {
                    cache.Set(request.page+"", new TTLData<List<Planet>>(request.leaderboard, CACHE_TTL));
                }
                // Taken from the reply even on error; a cache hit keeps the perPage of the last
                // reply, or the inspector value if none has come yet.
                perPage = request.count;
				page = request.page;
                Load(request.leaderboard);
            });
        }
	}

    void Load(IList<Planet> data) {
        container.ScrollToTop();

        backButton.transform.parent.gameObject.SetActive(page > 0);
        // With maxPages 9, the next button is hidden on page 9.
        nextButton.transform.parent.gameObject.SetActive(page < maxPages);

        // First rank on the page minus one: perPage 10 on page 2 gives offset 20, so rows are
        // ranked 21 and up.
        int offset = perPage * page;
        for(int i = 0; i < data.Count; i++) {
            var planet = data[i];
            var item = ReuseItem() ?? Instantiate<GameObject>(this.item);
            item.SetActive(true);
            var leaderboardItem = item.GetComponent<CommanderLeaderboardItem>();

            leaderboardItem.Set(offset+i+1, planet);

			AddItem(item, -1.1f);

			// Each pass sets the height from the latest row's distance below the origin plus 1, so
			// after the loop it covers the lowest row; y is the negative height so the extents
			// reach downward.
			container.contentExtents.height = Mathf.Abs(item.transform.localPosition.y) + 1.0f;
			container.contentExtents.y = -container.contentExtents.height;
        }

        smallLoader.SetActive(false);
        container.gameObject.SetActive(true);
	}
}

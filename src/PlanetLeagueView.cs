/*
 * A paginated leaderboard in which each page is one league division; Leagues converts a page index
 * to a league, division, name and sprite. Reload fixes maxPages, tracks a viewDivision event, then
 * loads that page's planets from a shared cache or from a PlanetLeagueRequest, pausing pagination
 * until the reply arrives. Load fills reused or new LeadboardItem rows, records the lowest and
 * highest total ratings on the page, sets movement markers and fills the current-league header.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlanetLeagueView : PaginatedWindow 
{
	public const double CACHE_TTL = 10.0f * 60f;
	/// <summary>
	/// Static and keyed by page index, so every instance shares the cached pages for CACHE_TTL.
	/// </summary>
	public static TTLCollection<List<Planet>> cache = new TTLCollection<List<Planet>>(true);

	public GameObject smallLoader;
	public ScrollArea container;

	public GeekSprite currentLeagueIcon;
	public TextMesh currentDivisionText, currentLeagueText, currentLeagueAmountText;

	/// <summary>
	/// Lowest and highest currentTotalRating among the rows of the last loaded page; the lowest
	/// becomes the header's entry figure.
	/// </summary>
	public int minRankOnPage, maxRankOnPage;

	void Awake()
	{
		// Lets the base class recycle row objects through ReuseItem instead of creating them every
		// time.
		reuseItems = true;
	}

	protected override void Reload()
	{
		// Set before base.Reload so the pagination bounds are already correct; maxPages is the last
		// page index, one less than the count of divisions.
		maxPages = Leagues.TotalLeaguePages() - 1;
		base.Reload();

		// track we are looking at divisions
        RawplotItem rawplotItem = new RawplotItem();

        // Tracking happens only when the settings define a viewDivision item, and the league name
        // and division go in as strings.
        if (GameSettings.instance.definition.GetRawplotItem(ref rawplotItem, "viewDivision"))
        {
        	// get league name
        	rawplotItem.stringParamOne = Leagues.PageToLeagueName(page);
        	// get the division index
        	rawplotItem.intParamOne = Leagues.PageToDivision(page).ToString();
            Rawplot.Track(rawplotItem);
        }

		smallLoader.SetActive(true);
		container.gameObject.SetActive(false);

		// lets try and get from cache
		var leaderboard = cache.Get(page.ToString());
		if (leaderboard != null)
			Load(leaderboard.data);
		else
		{
			// Page changes are blocked until the reply; the callback turns them back on even when
			// an error occurs.
			paginationActive = false;
			SpaceClient.Send(new PlanetLeagueRequest(page),
				(request, error) =>
				{
				    if (this == null) return;

					paginationActive = true;
					if (error == null)
					{
						// Cached under the page the reply reports, which also becomes the current
						// page.
						cache.Set(request.page.ToString(), new TTLData<List<Planet>>(request.leaderboard, CACHE_TTL));
					}
					page = request.page;
					Load(request.leaderboard);
				});
		}
	}

	void Load(IList<Planet> data)
	{
		// reset scroll to top
		container.ScrollToTop();

        var division = Leagues.PageToDivision(page);
        var league = Leagues.PageToLeague(page);
        var divisions = Leagues.DivisionsInLeage(league);

        Debug.Log("Division: " + division + "/" + divisions + " League: " + league + " Page:" + page);

		// Back and next appear only when a page exists in that direction.
		backButton.gameObject.SetActive((page > 0));
		nextButton.gameObject.SetActive((page < maxPages));

		// With no rows, minRankOnPage stays int.MaxValue, and that value reaches the header text.
		minRankOnPage = int.MaxValue; 
		maxRankOnPage = 0;

		for(var i = 0; i < data.Count; i++)
		{
			var planet = data[i];

			var instance = ReuseItem();
			if (instance == null)
				instance = Instantiate(this.item);

			instance.SetActive(true);
			var leaderboardItem = instance.GetComponent<LeadboardItem>();
			// The rank shown is the position on this page, starting at 1.
			leaderboardItem.rankText.text = (i+1).ThousandSeperate();

			// The player's own planet has its name passed through SetRed.
			leaderboardItem.nameText.text = planet.owner == SpaceClient.user._id ? planet.owner.ToString().SetRed() : planet.owner.ToString();
			leaderboardItem.profile.SetId(planet.owner);

			leaderboardItem.ratingText.text = planet.rank.currentRating.ThousandSeperate();

			minRankOnPage = Mathf.Min((int)planet.rank.currentTotalRating, minRankOnPage);
			maxRankOnPage = Mathf.Max((int)planet.rank.currentTotalRating, maxRankOnPage);

			bool isNew;
			// The overall position is page times leagueSize plus the row; with leagueSize 50, page
			// 2 and row 3, it is 103. GetMovementFrom uses this position and reports unranked
			// planets through isNew.
			var movement = planet.rank.GetMovementFrom((page*Codex.instance.leagueSize)+i, out isNew);
			
			if (isNew)
			{
				leaderboardItem.movementText.text = string.Empty;
				leaderboardItem.movementDown.gameObject.SetActive(false);
				leaderboardItem.movementNew.gameObject.SetActive(true);
				leaderboardItem.movementUp.gameObject.SetActive(false);
				leaderboardItem.movementSame.gameObject.SetActive(false);
			}
			else 
			{
				// Zero movement shows no number and only the same marker.
				leaderboardItem.movementText.text = movement == 0 ? string.Empty : movement.ThousandSeperate();
				leaderboardItem.movementDown.gameObject.SetActive((movement < 0));
				leaderboardItem.movementNew.gameObject.SetActive(false);
				leaderboardItem.movementUp.gameObject.SetActive((movement > 0));
				leaderboardItem.movementSame.gameObject.SetActive((movement == 0));
			}

			leaderboardItem.iconSprite.SwapSprite(UserRatingChart.GetSpriteForLevel(planet.ownerLevel));

			// The elite marker is optional on the row prefab.
			if (leaderboardItem.elite != null)
				leaderboardItem.elite.SetActive(planet.IsPremium());

			// Rows step 1.1 down; the content height becomes the last row's depth plus 1, so a row
			// at -5.5 gives height 6.5 and y -6.5.
			AddItem(instance, -1.1f);
			container.contentExtents.height = Mathf.Abs(instance.transform.localPosition.y) + 1.0f ;
			container.contentExtents.y = -container.contentExtents.height;
		}

        // current league details
        this.currentLeagueIcon.SwapSprite(new GeekSpriteReference("LeagueSprites", Leagues.PageToLeagueName(page)));
        this.currentLeagueText.text = Leagues.PageToLeagueName(page);
        this.currentDivisionText.text = "Division " + Leagues.PageToDivision(page);
        this.currentLeagueAmountText.text = StringExtensions.ThousandSeperate(minRankOnPage) + "+";

		smallLoader.SetActive(false);
		container.gameObject.SetActive(true);
	}
}

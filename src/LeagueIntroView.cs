/*
 * A subwindow that summarises the leagues. Refresh shows a loader and takes the per-league ratings
 * from a shared cache or from a PlanetLeagueStatsRequest. Load then fills each LeagueOverviewItem
 * and shows either the planet's league or the lowest rating needed to join one. The button
 * handlers open LeaderboardWindow, either on the planet's own league or on the page whose index
 * matches the pressed button. HandleSettingsUpdated shows or hides the league buttons; it runs on
 * every Refresh and on each settings change while the view is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeagueIntroView : SubWindow
{
	public const double CACHE_TTL = 4200.0;
	/// <summary>
	/// Static, so every instance shares one entry stored under the key "ranks", which lives for
	/// CACHE_TTL.
	/// </summary>
	public static TTLCollection<List<int>> cache = new TTLCollection<List<int>>(true);

	public LeagueOverviewItem[] items;
	public GameObject noLeagueContainer, yourLeagueContainer;
	public TextMesh yourLeagueText, noLeagueText, minRatingText;
	public GeekSprite yourLeagueIcon;
	public InputElement yourLeagueButton;
	public InputElement[] leagueButtons;
	public GameObject smallLoader;

	public override void Show()
	{
		base.Show();
		Rawplot.FindAndTrack("viewLeagues");
	}

	void OnEnable()
	{
        yourLeagueButton.inputAction += HandleYourLeagueButtonAction;

		foreach(var button in leagueButtons)
		{
			button.inputAction += HandleLeagueButtonAction;
		}

		GameSettings.gameSettingsUpdated += HandleSettingsUpdated;
	}

	void OnDisable()
	{
		yourLeagueButton.inputAction -= HandleYourLeagueButtonAction;

		foreach (var button in leagueButtons)
		{
			button.inputAction -= HandleLeagueButtonAction;
		}

		GameSettings.gameSettingsUpdated -= HandleSettingsUpdated;
	}

	void HandleYourLeagueButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (!input.IsConsideredClick() || action != InputElement.InputAction.Up)
			return;

		WindowManager.defaultManager.getWindowOfType<LeaderboardWindow>().ViewPlanetLeague();
	}

	void HandleLeagueButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (!input.IsConsideredClick() || action != InputElement.InputAction.Up)
			return;

		// Stays 0 if the element is not among leagueButtons; if it appeared twice, the last
		// matching index would win.
		var page = 0;

		for(var i = 0; i < leagueButtons.Length; i++)
		{
			if (leagueButtons[i] == element)
				page = i;
		}

		WindowManager.defaultManager.getWindowOfType<LeaderboardWindow>().ShowLeague(page);
	}

	public override void Refresh()
	{
		base.Refresh();

		// An active loader marks a load in progress, so a second Refresh returns until Load turns
		// it off.
		if (smallLoader.activeSelf)
			return;

		smallLoader.SetActive(true);
		noLeagueContainer.SetActive(false);
		yourLeagueContainer.SetActive(false);

		var ratings = cache.Get("ranks");

		if (ratings != null)
			Load(ratings.data);
		else
		{
			SpaceClient.Send(new PlanetLeagueStatsRequest(), 
				(request, error) => 
				{
				    // A destroyed Unity object compares equal to null, so a reply arriving after
				    // the view is gone is dropped.
				    if (this == null) return;

					// Only a successful reply is cached, but Load runs either way, which is what
					// hides the loader again.
					if (error == null)
						cache.Set("ranks", new TTLData<List<int>>(request.ranks, CACHE_TTL));

					Load(request.ranks);
				});
		}

		// Runs whether the ranks came from the cache or are still on their way.
		HandleSettingsUpdated();
	}

	void HandleSettingsUpdated()
	{
		// -1 means the planet has no league; any other value is a page and is converted to a
		// league index below.
		var page = SpaceClient.planet.rank.GetLeaguePage();

		if (page != -1)
		{
			page = Leagues.PageToLeague(page);
		}

		for(var i = 0; i < items.Length; i++)
		{
			// Items are checked in reverse: with 5 items, button 0 asks about league 4 and button
			// 4 about league 0.
			var state = Leagues.IsLeagueViewEnabled(page, items.Length-1-i);
			Debug.Log(string.Format("Can view league: {0} {1} my League: {2}", i, state, page));
			leagueButtons[i].gameObject.SetActive(state);
		}
	}

	void Load(List<int> ranks)
	{
		var lowest = int.MaxValue;

		for(var i = 0; i < items.Length; i++)
		{
			// A missing entry counts as 0, which also drags lowest down to 0.
			var rank = ranks.Count > i ? ranks[i] : 0;
			items[i].SetRank(rank, Leagues.DivisionsInLeage(i));
			// lowest is the smallest rating across all items and becomes the figure in the
			// not-in-league message.
			lowest = Mathf.Min(rank, lowest);
		}

		var page = SpaceClient.planet.rank.GetLeaguePage();

		yourLeagueContainer.SetActive(page != -1);
		noLeagueContainer.SetActive(page == -1);

		if (page != -1 )
		{
			var league = Leagues.PageToLeagueName(page);
			yourLeagueText.text = "You are in the " + league + " league.";
			yourLeagueIcon.SwapSprite(Leagues.PageToLeagueSprite(page));
		}
		else
		{
			// The blank lines leave room for minRatingText, which shows the number separately.
			noLeagueText.text = "You are not in a League.\nYou need a rating of at least:\n\n\nto enter the Iron league.";
			minRatingText.text = lowest.ThousandSeperate();
		}

		smallLoader.SetActive(false);
	}
}

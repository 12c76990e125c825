/*
 * Tabbed leaderboard window with league, alliance, PvP and medal views. Menu entries are added
 * with their handlers on enable and removed on disable, using the same label strings. The league
 * and PvP tabs fall back to offline views when leagues are disabled or the PvP board is inactive.
 * Closing from the league leaderboard returns to the league intro instead of closing the window,
 * and ViewPlanetLeague and ShowLeague jump straight to a league page.
 */
using UnityEngine;

public class LeaderboardWindow : BaseWindow {
	/// <summary>
	/// These labels are also the keys passed to Add, Remove and Select, so the same strings must be
	/// used in all three.
	/// </summary>
	public const string LeagueMenuText = "Leagues";
	public const string PvPMenuText = "PvP";
	public const string MedalsMenuText = "Medals";
    public const string AlliancesMenuText = "Alliances";

	public LeagueIntroView leagueIntroView;

	public PlanetLeagueView leaderboardView;
    public AllianceLeaderboardView allianceLeaderboardView;
	public PvPLeaderboardView pvpLeaderboardView;
    public CommanderLeaderboardView commanderLeaderboardView;

	public SubWindow leaguesOfflineView;
	public SubWindow pvpOfflineView;

	protected override void Start () {
		base.Start ();
		TryShowLeagueView(leagueIntroView);
	}

	protected override void OnEnable () {
		base.OnEnable ();

		menu.Add(LeagueMenuText, PanelMenu.Position.TopLeft).inputAction += HandleLeaderboardButtonAction;
		menu.Add(AlliancesMenuText, PanelMenu.Position.TopLeft).inputAction += HandleAllianceLeaderboardButtonAction;
		menu.Add(PvPMenuText, PanelMenu.Position.TopLeft).inputAction += HandlePvPLeaderboardButtonAction;
		menu.Add(MedalsMenuText, PanelMenu.Position.TopLeft).inputAction += HandleCommanderLeaderboardButtonAction;
	}
	protected override void OnDisable () {
		base.OnDisable ();
		
		// Remove returns the menu element, so each handler is detached from the entry it was
		// attached to.
		menu.Remove(LeagueMenuText).inputAction -= HandleLeaderboardButtonAction;
        menu.Remove(AlliancesMenuText).inputAction -= HandleAllianceLeaderboardButtonAction;
		menu.Remove(PvPMenuText).inputAction -= HandlePvPLeaderboardButtonAction;
	    menu.Remove(MedalsMenuText).inputAction -= HandleCommanderLeaderboardButtonAction;
	}

	public override void CloseButtonPressed () {
		// Close goes back one level: from the league leaderboard to the intro, from anywhere else
		// out of the window.
		if(views.currentView == leaderboardView) {
			TryShowLeagueView(leagueIntroView);
		} else {
			base.CloseButtonPressed ();
		}
	}

	void TryShowLeagueView(SubWindow window) {
		menu.Select(LeagueMenuText);
		// Whether leagues are enabled is checked on every call, so the offline view replaces the
		// chosen one when they are off.
		if(Leagues.AreLeaguesEnabled()) {
			views.View(window);
		} else {
			views.View(leaguesOfflineView);
		}
	}

	void TryShowPvPView() {
		menu.Select(PvPMenuText);
		// Checked each time, so a refresh can swap between the PvP board and its offline view.
		if(Codex.instance.PvPLeaderboardActive) {
			views.View(pvpLeaderboardView);
		} else {
			views.View(pvpOfflineView);
		}
	}

	public override void Refresh () {
		base.Refresh ();

		// Only an open PvP view is checked again on refresh.
		if(views.currentView == pvpLeaderboardView) {
			TryShowPvPView();
		}
	}

	public void ViewPlanetLeague() {
		// -1 means there is no league page for the player's planet, so the intro is shown.
		int rankPage = SpaceClient.planet.rank.GetLeaguePage();
		if(rankPage != -1) {
			// The page is set before the view is switched to.
			leaderboardView.ShowPage(rankPage);
			TryShowLeagueView(leaderboardView);
		} else {
			TryShowLeagueView(leagueIntroView);
		}
	}

    public void ShowLeague (int league) {
        // League numbers are turned into a page index by Leagues.LeagueToPage.
        leaderboardView.ShowPage(Leagues.LeagueToPage(league));
        TryShowLeagueView(leaderboardView);
	}

    void HandleCommanderLeaderboardButtonAction (InputElement element, InputElement.InputAction action, IInput input) {
		// These tab handlers react to any mouse-up and do not check whether it counts as a click.
		if(action == InputElement.InputAction.MouseUp) {
			views.View(commanderLeaderboardView);
            menu.Select(MedalsMenuText);
		}
	}

	void HandleLeaderboardButtonAction (InputElement element, InputElement.InputAction action, IInput input) {
		if(action == InputElement.InputAction.MouseUp) {
			TryShowLeagueView(leagueIntroView);
			menu.Select(LeagueMenuText);
		}
	}
    void HandleAllianceLeaderboardButtonAction(InputElement element, InputElement.InputAction action, IInput input) {
        if(action == InputElement.InputAction.MouseUp) {
            views.View(allianceLeaderboardView);
            menu.Select(AlliancesMenuText);
        }
    }
	void HandlePvPLeaderboardButtonAction (InputElement element, InputElement.InputAction action, IInput input) {
		if(action == InputElement.InputAction.MouseUp) {
			TryShowPvPView();
		}
	}
}

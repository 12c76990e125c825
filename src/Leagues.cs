/*
 * Maps leaderboard pages to leagues, league names and divisions, using the per-league division
 * counts and the page size in Codex. It also decides which leagues a player may view, from
 * GameSettings values. Pages are counted from 0 across all leagues in order. LeagueToPage gives
 * the first page of each league, and the other page methods compare against those starts.
 */
using UnityEngine;

public static class Leagues
{
	const int NUM_LEAGUES = 5;
	
	public static bool AreLeaguesEnabled()
	{
		return GameSettings.instance.definition.data.GetBool( "leaguesEnabled", true );
	}
	
	// myLeague / viewingLeague = league NUMBERS not pages
	public static bool IsLeagueViewEnabled( int myLeague, int viewingLeague )
	{
		if( myLeague == -1 )
		{
			// this player is not in a league, let them view other leagues
			return true;
		}
		
		// The player's league is flipped onto the viewing scale, so 2 becomes 3. With leagueHead,
		// leagueAbove and leagueBelow all set to 1, viewing league 4 passes the head check, 2 to 4
		// pass the range check and 1 is refused. With the default 5s, the head check accepts any
		// viewing value from 0 up.
		myLeague = NUM_LEAGUES - myLeague; // this gives us higher league NUMBERS
		int leagueAbove = GameSettings.instance.definition.data.GetInt( "leagueAbove", 5 );
		int leagueBelow = GameSettings.instance.definition.data.GetInt( "leagueBelow", 5 );
		int leagueHead = GameSettings.instance.definition.data.GetInt( "leagueHead", 5 );
		
		if( viewingLeague >= NUM_LEAGUES - leagueHead )
		{
			// always allow viewing the top X leagues
			return true;
		}
		
		if( viewingLeague <= myLeague + leagueAbove && viewingLeague >= myLeague - leagueBelow )
		{
			// allow viewing leagues between those defined in GameSettings
			return true;
		}
		
		// all checks failed, this league is disabled for user
		return false;
	}
	
	public static string GetOfflineText()
	{
		return GameSettings.instance.definition.data.GetString( "leaguesOfflineText", string.Empty );
	}
	
	/// <summary>
	/// Divides rank by leagueSize, floors the result and clamps negatives to 0. Rank 120 with a
	/// size of 50 is page 2.
	/// </summary>
	public static int RankToLeaguePage( int rank )
	{
		return Mathf.Max(0, Mathf.FloorToInt( (float)rank / (float) Codex.instance.leagueSize));
	}
	
	/// <summary>
	/// Sums the division count of every league. The default table gives 193.
	/// </summary>
	public static int TotalLeaguePages()
	{
		int pages = 0;
		for( int i = 0; i < Codex.instance.leagues.Count; i++ ) {
			pages += Codex.instance.leagues[i];
		}
		return pages;
	}
	
	public static GeekSpriteReference PageToLeagueSprite( int page )
	{
		return new GeekSpriteReference("LeagueSprites", PageToLeagueName(page) );
	}
	
	public static string PageToLeagueName( int page )
	{
		// With the default table, page 10 is below 18, where league 3 starts, so it is Gold.
		if( page < LeagueToPage(1) ) {
			return "Warlord";
		} else if( page < LeagueToPage(2) ) {
			return "Platinum";
		} else if( page < LeagueToPage(3) ) {
			return "Gold";
		} else if( page < LeagueToPage(4) ) {
			return "Silver";
		} else if( page < LeagueToPage(5) ) {
			return "Bronze";
		} else {
			return "Iron";
		}
	}
	
	public static int PageToLeague( int page )
	{
		if( page < LeagueToPage(1) ) {
			return 0;
		} else if( page < LeagueToPage(2) ) {
			return 1;
		} else if( page < LeagueToPage(3) ) {
			return 2;
		} else if( page < LeagueToPage(4) ) {
			return 3;
		} else if( page < LeagueToPage(5) ) {
			return 4;
		} else {
			return 5;
		}
	}
	
	/// <summary>
	/// Clamps the index to the last league, so a larger index returns that league's count.
	/// </summary>
	public static int DivisionsInLeage( int league )
	{
		// leagues from 0 -> N
		league = Mathf.Min(Codex.instance.leagues.Count-1, league);
		return Codex.instance.leagues[ league ];
	}
	
	/// <summary>
	/// The league index is clamped to the last entry before the counts of the earlier leagues are
	/// summed. With the default table, leagues 0 to 5 start at pages 0, 3, 8, 18, 43 and 93.
	/// </summary>
	public static int LeagueToPage( int league )
	{
		// leagues from 0 -> N
		league = Mathf.Min(Codex.instance.leagues.Count-1, league);
		int page = 0;
		
		for( int i = 0; i < league; i++ ) {
			page += Codex.instance.leagues[i];
		}
		return page;
	}
	
	/// <summary>
	/// Returns the division within the page's league, counted from 1. Page 10 gives 10-8+1 = 3, and
	/// page 0 gives 1.
	/// </summary>
	public static int PageToDivision( int page )
	{
		// returns division for a page, each Page = Division
		if( page <= LeagueToPage(0) ) {
			return page+1;
		} else if( page < LeagueToPage(1) ) {
			return page-LeagueToPage(0)+1;
		} else if( page < LeagueToPage(2) ) {
			return page-LeagueToPage(1)+1;
		} else if( page < LeagueToPage(3) ) {
			return page-LeagueToPage(2)+1;
		} else if( page < LeagueToPage(4) ) {
			return page-LeagueToPage(3)+1;
		} else if( page < LeagueToPage(5) ) {
			return page-LeagueToPage(4)+1;
		} else {
			return page-LeagueToPage(5)+1;
		}
	}
}

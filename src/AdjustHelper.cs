/*
 * Maps internal event ids to tracking token strings. The static table holds 25 mission ids and 6
 * purchase ids. Callers pass an id to GetTrackingToken and get the token back, or null after a
 * logged warning. Nothing here adds to or changes the table at run time, so every id must be
 * listed in the initializer.
 */
using AssemblyCSharp;
using System.Collections.Generic;
using UnityEngine;

public static class AdjustHelper
{
    /// <summary>
    /// Keys are the internal ids callers pass in and values are the tokens returned. A repeated key
    /// in this initializer throws when the class is first used, because collection initializers
    /// call Add.
    /// </summary>
    private static Dictionary<string, string> ids = new Dictionary<string, string>
    {
	    { "mission_001", "ADJUST_TOKEN_MISSION_001" },
	    { "mission_002", "ADJUST_TOKEN_MISSION_002" },
	    { "mission_003", "ADJUST_TOKEN_MISSION_003" },
	    { "mission_004", "ADJUST_TOKEN_MISSION_004" },
	    { "mission_005", "ADJUST_TOKEN_MISSION_005" },
	    { "mission_006", "ADJUST_TOKEN_MISSION_006" },
	    { "mission_007", "ADJUST_TOKEN_MISSION_007" },
	    { "mission_008", "ADJUST_TOKEN_MISSION_008" },
	    { "mission_009", "ADJUST_TOKEN_MISSION_009" },
	    { "mission_010", "ADJUST_TOKEN_MISSION_010" },
	    { "mission_011", "ADJUST_TOKEN_MISSION_011" },
	    { "mission_012", "ADJUST_TOKEN_MISSION_012" },
	    { "mission_013", "ADJUST_TOKEN_MISSION_013" },
	    { "mission_014", "ADJUST_TOKEN_MISSION_014" },
	    { "mission_015", "ADJUST_TOKEN_MISSION_015" },
	    { "mission_016", "ADJUST_TOKEN_MISSION_016" },
	    { "mission_017", "ADJUST_TOKEN_MISSION_017" },
	    { "mission_018", "ADJUST_TOKEN_MISSION_018" },
	    { "mission_019", "ADJUST_TOKEN_MISSION_019" },
	    { "mission_020", "ADJUST_TOKEN_MISSION_020" },
	    { "mission_021", "ADJUST_TOKEN_MISSION_021" },
	    { "mission_022", "ADJUST_TOKEN_MISSION_022" },
	    { "mission_023", "ADJUST_TOKEN_MISSION_023" },
	    { "mission_024", "ADJUST_TOKEN_MISSION_024" },
	    { "mission_025", "ADJUST_TOKEN_MISSION_025" },

	    { "purchase_elite", "ADJUST_TOKEN_PURCHASE_ELITE" },
	    { "purchase_huge_nanites", "ADJUST_TOKEN_PURCHASE_HUGE_NANITES" },
	    { "purchase_large_nanites", "ADJUST_TOKEN_PURCHASE_LARGE_NANITES" },
	    { "purchase_massive_nanites", "ADJUST_TOKEN_PURCHASE_MASSIVE_NANITES" },
	    { "purchase_medium_nanites", "ADJUST_TOKEN_PURCHASE_MEDIUM_NANITES" },
	    { "purchase_small_nanites", "ADJUST_TOKEN_PURCHASE_SMALL_NANITES" },

	};

	public static string GetTrackingToken(string id)
	{
        // Starts as null so an id with no entry returns null; TryGetValue also sets it to null on
        // a miss.
        string token = null;
        // A null id makes Dictionary.TryGetValue throw ArgumentNullException, not log a warning.
        if (!ids.TryGetValue(id, out token)) {
            Debug.LogWarning("No tracking found for adjust: " + id);
        }

        return token;
	}
}

/*
 * Parses a battle report and presents it from the current user's side. Data is stored by role,
 * attacker and defender, and the public "your" and "enemy" properties pick a role by comparing the
 * attacker id with SpaceClient.user._id, so they depend on the logged-in user at the time they are
 * read. The raw JSON is kept so ConvertToJSON returns it unchanged. Each BattleReportItem is one
 * line of the fight, and colours come from the JSON or from fixed fallbacks.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class BattleReport : IJSONEncodable, IJSONEntity
{

    private string originalJSON = string.Empty;

    public StringID _id;

    /// <summary>
    /// Attacking lists when the user attacked; otherwise defending lists, including when the user
    /// took no part.
    /// </summary>
    public List<Ship> yourShips { get { return attacker == SpaceClient.user._id ? attackingShips : defendingShips; } }
    public List<Ship> enemyShips { get { return attacker != SpaceClient.user._id ? attackingShips : defendingShips; } }

    public List<Ship> yourShipsLost { get { return attacker == SpaceClient.user._id ? attackingLost : defendingLost; } }
    public List<Ship> enemyShipsLost { get { return attacker != SpaceClient.user._id ? attackingLost : defendingLost; } }

    public StringID enemy { get { return attacker == SpaceClient.user._id ? defender : attacker; } }

    private List<Ship> attackingShips;	// includes all ships before battle
    private List<Ship> defendingShips;

    private List<Ship> attackingLost; // ships lost in battle
    private List<Ship> defendingLost;

    private StringID attacker; // attacker   name
    private StringID defender; // defender name
    private StringID victor;

    private int attackerRatingIncrease;
    private int defenderRatingIncrease;

    //		Extra bonuses that can affect combat; a value greater than one effects boost, a value less affects penalty

    private float fleetArmorBonus = 1.0f;
    private float fleetShieldBonus = 1.0f;
    private float fleetAttackBonus = 1.0f;

    private float planetArmorBonus  = 1.0f;
    private float planetShieldBonus = 1.0f;
    private float planetAttackBonus = 1.0f;

    /// <summary>
    /// Fleet bonuses belong to the attacker and planet bonuses to the defender, so when the enemy
    /// attacked, "your" side is the planet.
    /// </summary>
    public float yourArmorBonus { get { return enemy == attacker ? planetArmorBonus : fleetArmorBonus; } }
    public float yourShieldBonus { get { return enemy == attacker ? planetShieldBonus : fleetShieldBonus; } }
    public float yourAttackBonus { get { return enemy == attacker ? planetAttackBonus : fleetAttackBonus; } }

    public float enemyArmorBonus { get { return enemy != attacker ? planetArmorBonus : fleetArmorBonus; } }
    public float enemyShieldBonus { get { return enemy != attacker ? planetShieldBonus : fleetShieldBonus; } }
    public float enemyAttackBonus { get { return enemy != attacker ? planetAttackBonus : fleetAttackBonus; } }

    //		Flagship - Determines bonus for fleet combat

    private List<string> attackingFlagship = new List<string>();		// uses only 0 index
    private List<string> defendingFlagship = new List<string>();

    public List<string> yourFlagship { get { return enemy == attacker ? defendingFlagship : attackingFlagship; } }
    public List<string> enemyFlagship { get { return enemy != attacker ? defendingFlagship : attackingFlagship; } }

    //		Resources that are up for grabs after battle 

    ResourceCollection winningResources = new ResourceCollection();
    ResourceCollection losingResources = new ResourceCollection();

    /// <summary>
    /// Draw and Won both give winningResources; only Lost gives losingResources.
    /// </summary>
    public ResourceCollection winnings { get { return state == State.Draw ? winningResources : state == State.Lost ? losingResources : winningResources; } }

    public enum State
    {
        Won, Lost, Draw
    }

    /// <summary>
    /// An empty victor means a draw; otherwise the user won only if the victor's id matches theirs.
    /// </summary>
    public State state { get { return victor.IsNullOrEmpty() ? State.Draw : victor == SpaceClient.user._id ? State.Won : State.Lost; } }

    public int yourRatingIncrease { get { return enemy == attacker ? defenderRatingIncrease : attackerRatingIncrease; } }
    public Color yourColor { get { return enemy == attacker ? defenderColor : attackerColor; } }
    public Color enemyColor { get { return enemy != attacker ? defenderColor : attackerColor; } }

    private Color defenderColor;
    private Color attackerColor;

    //		Battle Report Items
    public List<BattleReportItem> items = new List<BattleReportItem>();

    public bool YouWereAttacker { get { return attacker == SpaceClient.user._id; } }

    private int battleEngineVersion = 1;

    public bool IsValidEngineVersion()
    {
        // Only version 1 counts as valid.
        return battleEngineVersion == 1;
    }

    /// <summary>
    /// One entry of the battle log: on a given turn, attacker ship type and amount against defender
    /// ship type and amount, and how many were killed.
    /// </summary>
    public class BattleReportItem : IJSONEncodable,  IJSONEntity
    {

        public string turn; // turn in battle

        public Ship.Type defender; // type of ship
        public Ship.Type attacker;

        public int defenderAmount;
        public int attackerAmount;

        public int killed;

        private string originalJSON;

        public string ConvertToJSON()
        {
            return originalJSON;
        }

        public void PopulateFromJSON(JSONWrapper json)
        {
            // Captured first so ConvertToJSON returns the server's JSON, not a rebuild from the
            // parsed fields.
            originalJSON = json.ConvertToJSON();

            json.Get("t", ref turn);
            // Missing or unrecognised ship types become Fighter.
            defender = json.GetEnum("d", Ship.Type.Fighter); // translate string to enums
            attacker = json.GetEnum("a", Ship.Type.Fighter);
            json.Get("da", ref defenderAmount);
            json.Get("aa", ref attackerAmount);
            json.Get("k", ref killed);
        }
    }

    public string ConvertToJSON()
    {
        return originalJSON;
    }

    public void PopulateFromJSON(JSONWrapper json)
    {
        // Re-encoding returns this captured text, so later changes to the fields are not written
        // back.
        originalJSON = json.ConvertToJSON();

        _id = new StringID(json.GetString("_id", string.Empty));

        //		Ships

        attackingShips = Ship.ParseListFromJSON("as", json);
        defendingShips = Ship.ParseListFromJSON("ds", json);

        attackingLost = Ship.ParseListFromJSON("asl", json);
        defendingLost = Ship.ParseListFromJSON("dsl", json);

        //		Players

        attacker = new StringID(json.GetString("a", string.Empty)); // attacker stringID
        defender = new StringID(json.GetString("d", string.Empty)); // defender stringID

        // A mission defender is stored as the pirates user, so enemy and the colour fallback see
        // pirates instead.
        if (defender == User.USER_MISSION)
        {
            defender = User.USER_PIRATES;
        }

        victor = new StringID(json.GetString("v", string.Empty));

        json.Get("ar", ref attackerRatingIncrease);
        json.Get("dr", ref defenderRatingIncrease);

        json.Get("fab", ref fleetArmorBonus);
        json.Get("fsb", ref fleetShieldBonus);
        json.Get("ftb", ref fleetAttackBonus);

        json.Get("pab", ref planetArmorBonus);
        json.Get("psb", ref planetShieldBonus);
        json.Get("ptb", ref planetAttackBonus);

        //		Check battle version
        json.Get("version", ref battleEngineVersion);

        //		Flagship
        if (!json.Get("flaga", ref attackingFlagship))
        {
            attackingFlagship = null;
        }
        if (!json.Get("flagd", ref defendingFlagship))
        {
            defendingFlagship = null;
        }

        // Battle Winnings
        json.Get("wr", ref winningResources);
        json.Get("lr", ref losingResources);

        // Reset before reading so colours from an earlier populate are not carried over.
        defenderColor = default(Color);
        attackerColor = default(Color);

        string defenderColorHex = json.GetString("defenderColor", string.Empty);

        // A colour sent in the JSON wins; otherwise the current user's side gets "00ffd4" and the
        // other side "FF0000".
        if (!string.IsNullOrEmpty(defenderColorHex))
        {
            defenderColor = defenderColorHex.FromHex();
        }
        else
        {
            // Compares against the defender after the mission-to-pirates swap.
            if (defender == SpaceClient.user._id)
            {
                defenderColor = "00ffd4".FromHex();
            }
            else
            {
                defenderColor = "FF0000".FromHex();
            }
        }

        string attackerColorHex = json.GetString("attackerColor", string.Empty);

        if (!string.IsNullOrEmpty(attackerColorHex))
        {
            attackerColor = attackerColorHex.FromHex();
        }
        else
        {
            if (attacker == SpaceClient.user._id)
            {
                attackerColor = "00ffd4".FromHex();
            }
            else
            {
                attackerColor = "FF0000".FromHex();
            }
        }

        //		Battle Report Items
        items.Clear();
        json.Get("items", ref items);
    }
}

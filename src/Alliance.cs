/*
 * Data models filled from server JSON for alliances: Alliance holds its owner, ranking, member
 * list and rookie points, AllianceMember holds one member's rating and status, AllianceStatus a
 * name with a pending flag, and Account reads nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Account : IJSONEntity
{
    public Account() { }

    public void PopulateFromJSON(JSONWrapper json)
    { }
}

public class Alliance : IJSONEntity
{
    public StringID owner;
    public StringID _id;

    public string name = string.Empty;
    public string description = string.Empty;

    public MongoDate dateAdded = new MongoDate();

    public List<AllianceMember> members = new List<AllianceMember>();

    public Ranking rank = new Ranking();

    public bool award { get; private set; } // when award has been paid

    public int rookiePoints { get; private set; }

    public bool hide_FromRookie { get; set; }

    /// <summary>
    /// Takes the points in hundreds, times the Codex bonus per hundred, floored, then capped: 250
    /// points with a bonus of 4 per hundred gives floor(2.5 × 4) = 10, unless the cap is lower.
    /// </summary>
    public int RookieBonus
    {
        get
        {
            return Mathf.Min(
                                Mathf.FloorToInt(rookiePoints / 100f * Codex.instance.ALLIANCE_BONUS_HUNDRED),
                                Codex.instance.ALLIANCE_BONUS_CAP
                            );
        }
    }

    public Alliance()
    {
        award = false;
        hide_FromRookie = false;
    }

    /// <summary>
    /// Returns null when no member has this id.
    /// </summary>
    public AllianceMember GetMember(StringID id)
    {
        return members.Find(obj => obj._id == id);
    }

    public void PopulateFromJSON(JSONWrapper json)
    {
        _id = new StringID(json.GetString("_id", string.Empty));
        owner = new StringID(json.GetString("owner", string.Empty));

        json.Get("name", ref name);
        json.Get("dd", ref dateAdded);
        json.Get("rank", ref rank);
        json.Get("desc", ref description);

        // Cleared before reading so members from an earlier populate don't remain.
        members.Clear();
        json.Get("members", ref members);

        // The award flag, rookie points and rookie flag default to false, 0 and false when their
        // keys are absent.
        award = json.GetBool("award", false);
        rookiePoints = json.GetInt("rookiePoints", 0);
        hide_FromRookie = json.GetBool("hide_FromRookie", false);
    }
}

public class AllianceMember : IJSONEntity
{
    public enum Status
    {
        pending,
        member,
        admin,
        moderator
    }

    public StringID _id;

    public int rating;

    public Status status;
    public int rookiePoints;

    public AllianceMember()
    { }

    public void PopulateFromJSON(JSONWrapper json)
    {
        _id = new StringID(json.GetString("_id", string.Empty));
        json.Get("ra", ref rating);
        // An absent or unrecognised "st" value becomes pending.
        status = json.GetEnum("st", Status.pending);
        rookiePoints = json.GetInt("rp", 0);
    }
}

public class AllianceStatus : IJSONEntity
{
    public StringID name;
    public bool pending;

    public AllianceStatus()
    { }

    public void PopulateFromJSON(JSONWrapper json)
    {
        name = new StringID(json.GetString("name", string.Empty));
        json.Get("pending", ref pending);
    }
}

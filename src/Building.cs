/*
 * A planet building with a type, a level and an optional timed status. Update applies a status
 * whose time has run out: "u" raises the level, "c" adds the status amount of ships to the planet
 * and "r" raises a research level by one, then clears the status and returns true. The planet
 * field must be set before a "c" or "r" status completes.
 */
using System;

using UnityEngine;

public class Building : IJSONEntity
{
    public Planet planet;

    public enum Type
    {
        None,

        ShipYard,

        ResearchCenter,
        TitaniumMine,
        PowerPlant,
        PlasmaGenerator,
        Armory,

        ProcessingFacility,

        NaniteFacility,
        SensorArray,
    }

    public Type type;
    public int level;

    public TimedStatus status = new TimedStatus();

    public BuildingInfo info
    {
        get
        {
            return Codex.instance.Get(type);
        }
    }

    public Level levelInfo
    {
        get
        {
            // Level -1 gives null; a level past the last entry clamps to it, so with 3 levels,
            // level 5 reads index 2.
            return level == -1 ? null : info.levels[Mathf.Min(level, (info.levels.Count - 1))];
        }
    }

    public Level nextLevelInfo
    {
        get
        {
            // Null once the building is at the last level in its info.
            return (level == info.maxLevel) ? null : info.levels[level + 1];
        }
    }

    public void PopulateFromJSON(JSONWrapper json)
    {
        type = json.GetEnum("t", Type.None);
        json.Get("l", ref level);

        // A missing "s" key leaves status null, which Update treats as nothing pending.
        if (!json.Get("s", ref status))
        {
            status = null;
        }
    }

    public bool Update()
    {
        if (status == null)
        {
            return false;
        }

        // Still running while any whole seconds remain.
        if (status.timeLeft > 0)
        {
            return false;
        }

        if (status.type == "u")
        {
            ++level;
            status = null;
            return true;
        }

        if (status.type == "c")
        {
            // When the planet has none of this ship type yet, a new entry starts at 0 before the
            // amount is added.
            var ship = planet.GetShip(status.ship) ?? new Ship() { type = status.ship, amount = 0 };
            ship.amount += status.amount;
            planet.SetShip(ship);

            status = null;
            return true;
        }

        if (status.type == "r")
        {
            // Missing research starts at level 0, so completing it sets level 1.
            var research = planet.GetResearch(status.research) ?? new Research() { type = status.research, level = 0 };
            ++research.level;
            planet.SetResearch(research);

            status = null;
            return true;
        }

        return false;
    }
};

/*
 * Describes one building type: its description, production and per-level data, where maxLevel is
 * the last index of the level list, or -1 when the list is empty.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class BuildingInfo : IJSONEntity
{
    public Building.Type type;

    public string description;

    public List<Level> levels = new List<Level>();

    public int maxLevel
    {
        get
        {
            return levels.Count - 1;
        }
    }

    public ResourceCollection production = new ResourceCollection();

    public void PopulateFromJSON( JSONWrapper json )
    {
        type = json.GetEnum( "_id", Building.Type.None );

        // Cleared before reading so levels from an earlier populate don't remain.
        levels.Clear();
        json.Get( "l", ref levels );

        json.Get( "d", ref description );

        json.Get( "p", ref production );
    }
}

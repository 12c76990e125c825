/*
 * TimedStatus describes a running operation with a type code, start and end dates and its ship,
 * research and amount; timeLeft and progress derive from those dates. ClientError holds an error
 * description and code.
 */
using System;

using UnityEngine;

public class TimedStatus : IJSONEntity
{
    public string type = string.Empty; // upgrade, build... 

    public MongoDate end = new MongoDate(); // end time of the status
    public MongoDate start = new MongoDate(); // start time of the status

    public Research.Type research;
    public Ship.Type ship;
    public int amount;

    public void PopulateFromJSON(JSONWrapper json)
    {
        json.Get("e", ref end);
        json.Get("da", ref start);

        json.Get("t", ref type);

        // An absent ship becomes None and an absent research becomes Mining.
        ship = json.GetEnum("ss", Ship.Type.None);
        research = json.GetEnum("re", Research.Type.Mining);

        json.Get("am", ref amount);
    }

    public int timeLeft
    {
        get
        {
            // Floors the seconds SpaceClient.GetSecondsBetween reports for the end date.
            return Mathf.FloorToInt(SpaceClient.GetSecondsBetween(end));
        }
    }

    public float progress
    {
        get
        {
            // Fraction of the span done: with 100 seconds from start to end and 25 left, 1 −
            // 25/100 = 0.75.
            return 1 - (float)timeLeft / (float)(end.sec - start.sec);
        }
    }

    public override string ToString()
    {
        return timeLeft.ToString();
    }
}

public class ClientError : IJSONEntity
{
    public string description;
    public int code;

    public void PopulateFromJSON(JSONWrapper json)
    {
        json.Get("desc", ref description);
        json.Get("code", ref code);
    }
}

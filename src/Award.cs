/*
 * Holds an award id and the date it was added, read from "_id" and "da".
 */
using UnityEngine;

public class Award : IJSONEntity
{
    public string _id;
    public MongoDate dateAdded = new MongoDate();

    public void PopulateFromJSON(JSONWrapper json)
    {
        json.Get("_id", ref _id);
        json.Get("da", ref dateAdded);
    }

    public Award()
    { }
};

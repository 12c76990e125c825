/*
 * Holds an announcement's date string and message, both read from JSON.
 */
using UnityEngine;

public class Announcement : IJSONEntity
{
    public string dateAdded;
    public string message; 

    public void PopulateFromJSON(JSONWrapper json)
    {
        json.Get( "dateAdded", ref dateAdded );
        json.Get( "message", ref message );
    }
}

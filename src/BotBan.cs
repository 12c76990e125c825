/*
 * Reads a failure count and a ban date from JSON and keeps the raw JSON so ConvertToJSON returns
 * it unchanged.
 */
using UnityEngine;

public class BotBan : IJSONEncodable, IJSONEntity
{
    private string originalJSON; 

    public int fails { get; set; }

    public MongoDate banDate = new MongoDate(0);

    public void PopulateFromJSON(JSONWrapper json)
    {
        originalJSON = json.ConvertToJSON();

        // The current count is the default, so an absent key keeps it.
        fails = json.GetInt("fails", fails);

        // Reset first so an absent "banDate" leaves MongoDate(0) rather than the previous date.
        banDate = new MongoDate(0);

        json.Get("banDate", ref banDate);
    }

    public string ConvertToJSON()
    {
        return originalJSON;
    }
}

/*
 * Requests the event list. On success it fills separate lists of regular and ambient events from
 * the reply's two arrays.
 */
using System;
using System.Collections.Generic;

public class EventListFilter : SpaceRequest {
    public List<SpaceEvent> events = new List<SpaceEvent>();
    public List<SpaceEvent> ambientEvents = new List<SpaceEvent>();
	
    public EventListFilter() {
    }
	
	public override void Populate(AuthWWWForm form) {
        form.Add("cmd", "events.list");
    }

    // Object is 
    // { events: [], ambientEvents: [] }

    public override void OnResult(JSONWrapper json, ClientError error) {
        // On error both lists keep their earlier contents, which are empty for a new request.
        if(error == null) {
            json.Get("events", ref events);
            json.Get("ambientEvents", ref ambientEvents);
        }
    }
}

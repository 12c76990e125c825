/*
 * Keeps client-side lists of timed events and ambient events from the server, and refreshes them
 * by polling. Init creates a GameObject that hosts the component. While a user is logged in,
 * Update checks at most every 20 seconds and requests the event list when either list has no
 * unfinished event, or when 600 seconds have passed. The result handler replaces both lists on
 * success and keeps the old ones on error. The static lookups read these lists using SpaceClient's
 * server-time offsets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// @ingroup StaticClasses
public class EventsManager : StaticScript 
{
	public static List<SpaceEvent> events = new List<SpaceEvent>();
	public static List<SpaceEvent> ambientEvents = new List<SpaceEvent>();
	public static List<EventEntry> entrys = new List<EventEntry>();

	public static event Action OnEventRefresh;

	private static TimedEvent callTimer;
	private static TimedEvent callDataTimer;

	public static void Init()
	{
		new GameObject("EventsManager").AddComponent<EventsManager>();
	}
	
	protected override void Awake ()
	{
		base.Awake();
		callTimer = new TimedEvent(0);
		callDataTimer = new TimedEvent(0);
	}
	
	// Use this for initialization
	void Start () {
	}
	
	void GetEvents()
	{
		SpaceClient.Send<EventListFilter>(new EventListFilter(), HandleGetEventsResult);
	}
	
	public static SpaceEvent CurrentEvent()
	{
		// An event is current when its start is now or past and its end is still ahead. Find
		// returns the first match in list order, or null.
		return events.Find(e => (SpaceClient.GetSecondsBetween(e.startDate) <= 0 && SpaceClient.GetSecondsBetween(e.endDate) > 0));
	}
	
	public static SpaceEvent CurrentAmbientEvent()
	{
		return ambientEvents.Find(e => (SpaceClient.GetSecondsBetween(e.startDate) <= 0 && SpaceClient.GetSecondsBetween(e.endDate) > 0));
	}

	/// @ingroup ResultMethod
	public static SpaceEvent NextEvent ()
	{
		// The upcoming event that starts soonest; null when no event is still to start.
		SpaceEvent next = null;
		foreach (SpaceEvent e in events) {
			if (e.startDate > SpaceClient.serverTime && (next == null || e.startDate < next.startDate)) {
				next = e;
			}
		}
		return next;
	}

	// Update is called once per frame
	void Update () {
		if (!SpaceClient.isLoggedIn) return;

		// The timer is reset only when a fetch is sent, so once 20 seconds pass this check runs
		// every frame until a request goes out.
		if (callTimer.secondsSinceUpdate < 20) {
			return;
		}

		SpaceEvent currentAmbientEvent = ambientEvents.Find (obj => (SpaceClient.GetSecondsBetween(obj.endDate) > 0));
		SpaceEvent currentEvent = events.Find (obj => (SpaceClient.GetSecondsBetween(obj.endDate) > 0));

		// Example: if both lists still hold an unfinished event and 300 seconds have passed,
		// nothing is sent; at 601 seconds a refresh is sent anyway.
		if ((currentAmbientEvent == null || currentEvent == null || callTimer.secondsSinceUpdate > 600)) {
			callTimer.Reset ();
			GetEvents ();
		}
	}
	
	private void HandleGetEventsResult(EventListFilter request, ClientError error)
	{
		if (error == null) {
			// Both lists are replaced as a whole, not merged.
			events = request.events;
			ambientEvents = request.ambientEvents;
		}
	}
}

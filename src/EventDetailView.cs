/*
 * Rebuilds the event panel from EventsManager on every frame. It covers the current competitive
 * event and the ambient universe event, and when no event is running it shows the countdown to the
 * next one. The user or alliance layout is switched only when the shown one is wrong. Medal rank
 * ranges come from the Codex reward tables. Each known ambient event type maps to a fixed
 * description, and unknown types get a generic one. No state is kept between frames, so every
 * label matches the manager on that frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EventDetailView : SubWindow {

	public TextMesh currentAmbientEventType;
	public TextMesh currentEventTime;
	public TextMesh currentAmbientTime;
	public TextMesh currentEventText;
	public TextMesh currentAmbientText;
	public TextMesh currentEventDescription;

	public GameObject medalOhHonourContainer;
	public GameObject medalOhHonourInactiveContainer;

	public GameObject modeUserContainer;
	public GameObject modeAllianceContainer;
	public List<TextMesh> medalTexts;

	void Update(){

		SpaceEvent ambientEvent = EventsManager.CurrentAmbientEvent();

		SpaceEvent currentEvent = EventsManager.CurrentEvent();

		if( currentEvent != null ) {
			// SetActive is called only when the wrong container is showing, so nothing is toggled
			// on frames where the layout is already right.
			if( currentEvent.isAlliance && !modeAllianceContainer.activeSelf ) {
				modeUserContainer.SetActive(false);
				modeAllianceContainer.SetActive(true);
			} else if( !currentEvent.isAlliance && !modeUserContainer.activeSelf ) {
				modeUserContainer.SetActive(true);
				modeAllianceContainer.SetActive(false);
			}

			// Silver events use their own table. Each entry is the last rank that earns that medal
			// tier. The table needs at least as many entries as medalTexts, or the indexing below
			// throws.
			List<int> rewards = currentEvent.isSilver ? Codex.instance.eventRewardsSilver : Codex.instance.eventRewardsNormal;
			for( int i = 0; i < medalTexts.Count; i++ ) {
				// Tier i runs from one past the previous tier's last rank up to its own. With a
				// table of 1, 5, 20, tier 1 shows "2-5" and tier 2 shows "6-20". If a tier's start
				// and end are equal, a single number is shown.
				int firstRank = i > 0 ? rewards[i-1] + 1 : 0;
				int lastRank = rewards[i];

				medalTexts[i].text = lastRank == 0 ? "None" : (firstRank == lastRank ? firstRank.ToString() : firstRank + "-" + lastRank);

				// The first tier always starts at 0, so this replaces both the "0-1" range and
				// "None" with just its last rank. For a table starting 1, 5, 20, tier 0 shows "1".
				if( firstRank == 0 )
					medalTexts[i].text = lastRank.ToString();

			}

		} else if( !modeUserContainer.activeSelf ) {
			// With no current event, the user layout is the default.
			modeUserContainer.SetActive(true);
			modeAllianceContainer.SetActive(false);
		}

		// This default text survives only when there is no ambient event; every branch below
		// overwrites it.
		currentAmbientEventType.text = "No universe events detected";
		if( ambientEvent != null ) {
			// Type strings are compared exactly. Any type not listed falls through to the generic
			// message at the end of the chain.
			if(ambientEvent.type == "shipSlowLow") {
			currentAmbientEventType.text = "Warp disruptions are causing fleets to move slightly slower than normal.".Wrap();
			} else if(ambientEvent.type == "shipSlowMed") {
				currentAmbientEventType.text = "Warp disruptions are causing fleets to move slower than normal.".Wrap();
			} else if(ambientEvent.type == "shipSlowHigh") {
				currentAmbientEventType.text = "Warp disruptions are causing fleets to move much slower than normal.".Wrap();
			} else if(ambientEvent.type == "ambushIncreaseLow") {
				currentAmbientEventType.text = "Pirate activity has increased, expect slightly more ambushes.".Wrap();
			} else if(ambientEvent.type == "ambushIncreaseMed") {
				currentAmbientEventType.text = "Pirate activity has increased, expect more ambushes.".Wrap();
			} else if(ambientEvent.type == "ambushIncreaseHigh") {
				currentAmbientEventType.text = "Pirate activity has increased, expect a lot more ambushes.".Wrap();
			} else if(ambientEvent.type == "npcPowerLow") {
				currentAmbientEventType.text = "Pirate and Empire are rebuilding expect slightly larger fleets.".Wrap();
			} else if(ambientEvent.type == "npcPowerMed") {
				currentAmbientEventType.text = "Pirate and Empire are rebuilding expect larger fleets.".Wrap();
			} else if(ambientEvent.type == "npcPowerHigh") {
				currentAmbientEventType.text = "Pirate and Empire are rebuilding expect much larger fleets.".Wrap();
			} else if(ambientEvent.type == "resourceIncrease") {
				currentAmbientEventType.text = "Due to a recent supernova fleets are now finding more resources than normal.".Wrap();
			} else if(ambientEvent.type == "ambushDecrease") {
				currentAmbientEventType.text = "Pirate activity has dropped, expect less ambushes.".Wrap();
			} else if(ambientEvent.type == "salvageIncrease") {
				currentAmbientEventType.text = "After recent battles more abandoned ships are being found by fleets.".Wrap();
			} else if(ambientEvent.type == "swarmBonus") {
				currentAmbientEventType.text = "A recent solar flare has disrupted Nanite swarms, more Nanites are being found.".Wrap();
			} else {
				currentAmbientEventType.text = "An Unknown event is occuring.".Wrap();
			}

			// When an ambient event exists, its time label counts down to that event's end.
			// Without one, the label reads "NEXT EVENT" while the time further down shows
			// "Unknown".
			currentAmbientText.text = "TIME\nREMAINING";
		} else {
			currentAmbientText.text = "NEXT\nEVENT";
		}

		if( currentEvent != null ) {

			// GetSecondsBetween on the end date gives a number of seconds, which becomes a
			// TimeSpan so NiceFormat can display it.
			currentEventTime.text =  TimeSpan.FromSeconds(currentEvent.endDate.GetSecondsBetween()).NiceFormat();
			currentEventDescription.text = Codex.instance.GetEventDescription(currentEvent.type).Wrap();
			currentEventText.text = "TIME\nREMAINING";

			
		} else {
			currentEventText.text = "NEXT\nEVENT";

			// With no current event, the countdown targets the start of the next event, or shows
			// "Unknown" if none is scheduled.
			SpaceEvent nextEvent = EventsManager.NextEvent();

			if( nextEvent != null ) {
				currentEventTime.text =  TimeSpan.FromSeconds(nextEvent.startDate.GetSecondsBetween()).NiceFormat();
			} else {
				currentEventTime.text =  "Unknown";
			}
			currentEventDescription.text = "There is no Event right now.";
		}

		if( ambientEvent != null ) {
			currentAmbientTime.text =  TimeSpan.FromSeconds(ambientEvent.endDate.GetSecondsBetween()).NiceFormat();
		} else {
			currentAmbientTime.text =  "Unknown";
		}



		// The medal container is shown only while a medal event is running. Reading activeSelf
		// straight after SetActive keeps the inactive container always the opposite one, because
		// activeSelf reflects the object's own flag.
		medalOhHonourContainer.SetActive( currentEvent != null && currentEvent.isMedal );
		medalOhHonourInactiveContainer.SetActive( !medalOhHonourContainer.activeSelf );
	}
}

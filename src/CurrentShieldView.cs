/*
 * Each frame shows how long the planet's active shield still lasts, dropping the days and then the
 * hours field once they reach zero.
 */
using UnityEngine;
using System;
using SPACE;
using SPACE.Networking;

public class CurrentShieldView : SubWindow
{
	public TextMesh shieldTimeLeft;

	void Update()
	{
		TimeSpan span = TimeSpan.FromSeconds(SpaceClient.GetSecondsBetween(SpaceClient.planet.shield));
		
		// For example 90061 s is 1 day, 1 hour, 1 minute and 1 second, shown as "01 days 01 hours
		// 01 min remaining."
		if (span.Days > 0)
			shieldTimeLeft.text = String.Format("{0:D2} days {1:D2} hours {2:D2} min remaining.", span.Days, span.Hours, span.Minutes);
		else if (span.Hours > 0)
			shieldTimeLeft.text = String.Format("{0:D2} hours {1:D2} min remaining.", span.Hours, span.Minutes);
		else
			shieldTimeLeft.text = String.Format("{0:D2} min remaining.", span.Minutes);
	}
}

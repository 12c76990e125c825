/*
 * Each frame shows the time left before another shield can be bought, counted as SHIELD_COOLDOWN
 * minus the time since the planet's shield.
 */
using UnityEngine;
using SPACE;
using SPACE.Networking;

public class ShieldRechargingView : SubWindow
{
	public TextMesh shieldTimeLeft;

	void Update()
	{
		float sec = -SpaceClient.GetSecondsBetween(SpaceClient.planet.shield);
		// Remaining time is the cooldown minus the negated GetSecondsBetween value; a cooldown of
		// 86400 and a value of -3600 leave 82800 s, shown as "23 hours 00 min remaining."
		sec = Codex.instance.SHIELD_COOLDOWN - sec;
		System.TimeSpan span = System.TimeSpan.FromSeconds(sec);
		
		if (span.Days > 0)
			shieldTimeLeft.text = string.Format("{0:D2} days {1:D2} hours {2:D2} min remaining.", span.Days, span.Hours, span.Minutes);
		else if (span.Hours > 0)
			shieldTimeLeft.text = string.Format("{0:D2} hours {1:D2} min remaining.", span.Hours, span.Minutes);
		else
			shieldTimeLeft.text = string.Format("{0:D2} min {1:D2} sec remaining.", span.Minutes, span.Seconds);
	}
}

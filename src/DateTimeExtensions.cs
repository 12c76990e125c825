/*
 * Formats second counts and TimeSpans as zero-padded hh:mm:ss countdown text.
 */
using System;

public static class DateTimeExtensions {
	public static string NiceFormatCountdown(this float duration) {
		return TimeSpan.FromSeconds(duration).NiceFormat();
	}

	public static string NiceFormat(this TimeSpan t)
    {
        if (t.Days > 0)
        {
			// Days are folded into hours, so 1 day 2 h 3 m 4 s prints as 26:03:04, and hours can
			// run past two digits.
			return string.Format("{0:D2}:{1:D2}:{2:D2}", (t.Days * 24) + t.Hours, t.Minutes, t.Seconds); 
        }
        else
        {
			return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds); 
        }        
    }
}

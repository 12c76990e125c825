using System;
using System.Globalization;

/// <summary>
/// A date as whole seconds since 1970-01-01 UTC, the form the server sends ({"sec":N,"usec":0}).
/// new MongoDate() is that epoch itself, not now.
/// </summary>
public class MongoDate {
	private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public int sec;

	public MongoDate() {
	}

	public MongoDate(int sec) {
		this.sec = sec;
	}

	/// <summary>
	/// Seconds since 1970 do not depend on the time zone, so Now and NowUTC are the same moment.
	/// </summary>
	public static MongoDate Now {
		get { return NowUTC; }
	}

	public static MongoDate NowUTC {
		get { return (MongoDate)DateTime.UtcNow; }
	}

	public MongoDate AddSeconds(int seconds) {
		return new MongoDate(sec + seconds);
	}

	/// <summary>
	/// Seconds from now until this date; negative once it has passed.
	/// </summary>
	public float GetSecondsBetween() {
		return (float)((DateTime)this - DateTime.UtcNow).TotalSeconds;
	}

	/// <summary>
	/// Local date and time, e.g. "2015-03-03 14:05"; the date is the part before the space.
	/// </summary>
	public string Pretty() {
		return ((DateTime)this).ToLocalTime().ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
	}

	public override string ToString() {
		return sec.ToString();
	}

	public static MongoDate operator +(MongoDate a, MongoDate b) {
		return new MongoDate(a.sec + b.sec);
	}

	public static MongoDate operator -(MongoDate a, MongoDate b) {
		return new MongoDate(a.sec - b.sec);
	}

	public static bool operator >(MongoDate a, MongoDate b) {
		return a.sec > b.sec;
	}

	public static bool operator <(MongoDate a, MongoDate b) {
		return a.sec < b.sec;
	}

	public static explicit operator DateTime(MongoDate date) {
		return epoch.AddSeconds(date.sec);
	}

	public static explicit operator MongoDate(DateTime time) {
		return new MongoDate((int)Math.Floor((time.ToUniversalTime() - epoch).TotalSeconds));
	}
}

/// <summary>
/// The server's clock as estimated from the last reply: its serverTime against the middle of the
/// request's round trip.
/// </summary>
public static class NTPDate {
	private static int offset;

	public static MongoDate Now {
		get { return MongoDate.NowUTC.AddSeconds(offset); }
	}

	public static void Refresh(MongoDate requestStart, MongoDate serverTime) {
		offset = serverTime.sec - (requestStart.sec + MongoDate.NowUTC.sec) / 2;
	}
}

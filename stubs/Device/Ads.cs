// Stands in for the ad network (Flurry): no ad is ever available.
using System;

namespace Device {
	public static class Ads {
		public static bool Fetch(string space) {
			Console.WriteLine("[Ads] " + space + ": no ad available");
			return false;
		}
	}
}

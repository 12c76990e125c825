using System;
using System.Globalization;

using UnityEngine;

public static class ColorExtensions {

	/// <summary>
	/// "4e6c85" (or "#4e6c85", or with alpha "4e6c85ff") to a colour; text that is not hex gives white.
	/// </summary>
	public static Color FromHex(this string hex) {
		hex = (hex ?? string.Empty).TrimStart('#');
		uint value;
		if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)) {
			return Color.white;
		}
		if (hex.Length == 6) {
			value = (value << 8) | 0xff;
		}
		return new Color((value >> 24) / 255f, ((value >> 16) & 0xff) / 255f, ((value >> 8) & 0xff) / 255f, (value & 0xff) / 255f);
	}

	/// <summary>
	/// The colour as six lower-case hex digits, without alpha: the form FromHex reads back.
	/// </summary>
	public static string ToHex(this Color colour) {
		return Byte(colour.r) + Byte(colour.g) + Byte(colour.b);
	}

	private static string Byte(float channel) {
		return ((int)Math.Round(Math.Clamp(channel, 0f, 1f) * 255f)).ToString("x2");
	}
}

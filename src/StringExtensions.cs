using System;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

public static class StringExtensions {

	/// <summary>
	/// Word-wraps to lines of at most width visible characters (rich-text tags are not counted);
	/// existing line breaks are kept and a word longer than a line is not split.
	/// </summary>
	public static string Wrap(this string text, int width = 40) {
		if (string.IsNullOrEmpty(text)) {
			return text;
		}
		StringBuilder result = new StringBuilder();
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; i++) {
			if (i > 0) {
				result.Append('\n');
			}
			int length = 0;
			string[] words = lines[i].Split(' ');
			for (int w = 0; w < words.Length; w++) {
				int visible = Regex.Replace(words[w], "<[^>]*>", string.Empty).Length;
				if (w > 0 && length > 0 && length + 1 + visible > width) {
					result.Append('\n');
					length = 0;
				} else if (w > 0) {
					result.Append(' ');
					length++;
				}
				result.Append(words[w]);
				length += visible;
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// 1234567 gives "1,234,567".
	/// </summary>
	public static string ThousandSeperate(this int value) {
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}

	public static string ThousandSeperate(this long value) {
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}

	public static string ThousandSeperate(this float value) {
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Turns an identifier into words: "ShipYard" gives "Ship Yard", "small_nanites" "Small Nanites".
	/// </summary>
	public static string Wordify(this string text) {
		if (string.IsNullOrEmpty(text)) {
			return text;
		}
		StringBuilder result = new StringBuilder();
		char previous = ' ';
		foreach (char c in text.Replace('_', ' ')) {
			if (char.IsUpper(c) && (char.IsLower(previous) || char.IsDigit(previous))) {
				result.Append(' ');
			}
			result.Append(previous == ' ' ? char.ToUpper(c) : c);
			previous = c;
		}
		return result.ToString();
	}

	/// <summary>
	/// Lower-case hex MD5 of the UTF-8 text.
	/// </summary>
	public static string MD5(this string text) {
		byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	public static string ZeroPadLeft(this string text, int length) {
		return text.PadLeft(length, '0');
	}

	/// <summary>
	/// Equal within float precision (as Mathf.Approximately).
	/// </summary>
	public static bool Approximately(this float a, float b) {
		return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
	}

	public static string EncodeTo64(this string text) {
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	public static string DecodeFrom64(this string text) {
		return Encoding.UTF8.GetString(Convert.FromBase64String(text));
	}

	/// <summary>
	/// "&amp;lt;b&amp;gt;" gives "&lt;b&gt;".
	/// </summary>
	public static string DecodeHtmlChars(this string text) {
		return WebUtility.HtmlDecode(text);
	}
}

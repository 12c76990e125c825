/*
 * Wraps text in colour rich-text tags and swaps bracket keywords for icon quads in a text
 * renderer. ToIconString replaces each keyword with a quad tag that points at the renderer's
 * second material. It then gives the renderer that IconMaterial only when some keyword was
 * replaced. Icon positions are cells of 40/256 of the texture, so each is a fixed size in UV
 * units.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public static class SpaceStringExtensions {

	public static string SetRed (this string text) {
		return "<color=\"#FF0000\">" + text + "</color>";
	}

	public static string SetGreen (this string text) {
		return "<color=\"#a8c130\">" + text + "</color>";
	}

	public static string SetOrange (this string text) {
		return "<color=\"#ff8000\">" + text + "</color>";
	}

	public static string SetYellow (this string text) {
		return "<color=\"#fff000\">" + text + "</color>";
	}

	public static string SetWhite(this string text) {
		return "<color=\"#FFFFFF\">" + text + "</color>";
	}

	public static string SetHex(this string text, string hex) {
		// Unlike the fixed colours, the value is not quoted and the caller supplies it without the
		// '#'.
		return "<color=#" + hex + ">" + text + "</color>";
	}

	public static string SetError (this string text, bool isError) {
		if (!isError)
			return text;
		return SetRed (text);
	}

	public static string ToIconString (this string original, Renderer renderer) {
		// Kept so the code can tell afterwards whether any keyword was replaced.
		string unreplaced = original;

		original = original.Replace ("[mail]", Icon (0, 0));
		original = original.Replace ("[win]", Icon (1, 0));

		original = original.Replace ("[bomb]", Icon (1, 1));
		original = original.Replace ("[heart]", Icon (0, 1));
		
		original = original.Replace ("[alliance]", Icon (2, 0));
		original = original.Replace ("[star]", Icon (2, 1));
		
		original = original.Replace ("[rating]", Icon (3, 1));
		original = original.Replace ("[titanium]", Icon (4, 1));

		original = original.Replace ("[power]", Icon (0, 2));
		original = original.Replace ("[nanites]", Icon (1, 2));
		original = original.Replace ("[plasma]", Icon (2, 2));
		original = original.Replace ("[isTopAlliance]", Icon(3,2));

		// The first material is kept in both branches, so any other materials on the renderer are
		// dropped.
		if (original != unreplaced) {
			renderer.materials = new Material[]{ renderer.materials [0], ResourceCache.Load<Material> ("IconMaterial") };
		} else {
			renderer.materials = new Material[]{ renderer.materials [0]};
		}

		return original;
	}

	static string Icon (int x, int y) {
		return Icon (x, y, 1);
	}

	/// <summary>
	/// Example: Icon(1,0) gives x=0.15625, y=1-0.15625=0.84375, and width and height 0.15625. Rows
	/// count down from the top of the texture.
	/// </summary>
	static string Icon (int x, int y, int width) {
		return ("<quad material=1 size=30 x=" + Convert (x) + " y=" + (1f - Convert (y + 1)) + " width=" + Convert (1) * width + " height=" + Convert (1) + " />").SetWhite();
	}

	static float Convert(int index) {
		return (index * 40f) / 256f;
	}
}

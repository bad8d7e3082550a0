using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public static class Helpers {
	/// <summary>
	/// Minutes and seconds, e.g. 75.5 becomes "1:15.50".
	/// </summary>
	public static string FormatTime (float seconds) {
		int minutes = (int)(seconds / 60);
		return string.Format("{0}:{1:00.00}", minutes, seconds - minutes * 60);
	}

	public static string FormatMoney (float value) {
		return string.Format("${0:#,0}", value);
	}

	/// <summary>
	/// Adds to the int under key; a missing key counts as 0.
	/// </summary>
	public static void HashtableAddTo (Hashtable table, object key, int value) {
		table[key] = (table[key] == null ? 0 : (int)table[key]) + value;
	}

	/// <summary>
	/// The fraction of the way from "from" to "to", clamped to 0..1. The range may run downwards.
	/// </summary>
	public static float PercentInRange (float value, float from, float to) {
		if (from == to) return value >= to ? 1 : 0;
		return Mathf.Clamp01((value - from) / (to - from));
	}

	/// <summary>
	/// Maps value from fromA..fromB onto toA..toB linearly, clamped to the target range.
	/// </summary>
	public static float RemapRange (float value, float fromA, float fromB, float toA, float toB) {
		return Mathf.Lerp(toA, toB, PercentInRange(value, fromA, fromB));
	}

	/// <summary>
	/// The active terrain's surface height at a world point. SampleHeight is measured from the
	/// terrain's own height, which is added here.
	/// </summary>
	public static float TerrainHeight (Vector3 point) {
		return Terrain.activeTerrain.SampleHeight(point) + Terrain.activeTerrain.transform.position.y;
	}

	public static Rect GuiRectCentered (float width, float height) {
		return new Rect((1000 - width) / 2, (750 - height) / 2, width, height);
	}

	public static string Capitalize (string text) {
		if (string.IsNullOrEmpty(text)) return text;
		return char.ToUpper(text[0]) + text.Substring(1);
	}

	public static string GenericToString (object value) {
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	public static void ShuffleArrayList (ArrayList list) {
		for (int i = list.Count - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range(0, i + 1);
			object swap = list[i];
			list[i] = list[j];
			list[j] = swap;
		}
	}

	public static ArrayList GetSortedHashtableKeys (Hashtable table) {
		ArrayList keys = new ArrayList(table.Keys);
		keys.Sort();
		return keys;
	}
}

using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

[Serializable]
public class SortDataScore : IComparer
{
	virtual public int Compare (object a, object b)
	{
		var one = (DataScoreDisplay)a;
		var two = (DataScoreDisplay)b;
		// Sorts by score, highest first.
		return two.score - one.score;
	}
}

[Serializable]
public class DataScoreDisplay
{
	public int score;
	public string text;
	public string explain;

	public DataScoreDisplay(int score, string text, string explain)
	{
		this.score = score;
		this.text = text;
		this.explain = explain;
	}
}

[Serializable]
/// <summary>
/// A version of score events that have no data type references. It uses simple separators and Strings everywhere.
/// Strings are useful for passing over networks.
/// </summary>
public class DataScoreLog
{
	public Vector3 position;
	public string type;
	public string variant;
	public int points;
	public float time;

	/// <summary>
	/// Fields are joined with "*" in the order x, y, z, type, variant, points, time, using
	/// invariant number formatting.
	/// </summary>
	public string GetString ()
	{
		//Score log uses more characters, but is easier for humans to read and understand.
		return this.position.x.ToString(CultureInfo.InvariantCulture.NumberFormat)
		+ "*" + this.position.y.ToString(CultureInfo.InvariantCulture.NumberFormat)
		+ "*" + this.position.z.ToString(CultureInfo.InvariantCulture.NumberFormat)
		+ "*" + this.type + "*" + this.variant + "*" + this.points.ToString(CultureInfo.InvariantCulture.NumberFormat) + "*" + this.time.ToString(CultureInfo.InvariantCulture.NumberFormat);
	}
}

[Serializable]
public class DataTextDisplay
{
	public string score;
	public string text;

	public DataTextDisplay(string score, string text)
	{
		this.score = score;
		this.text = text;
	}
}

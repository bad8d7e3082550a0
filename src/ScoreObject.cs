using System;
using System.Globalization;
using UnityEngine;

[Serializable]
///Variants and types are crucial for how a score event is handled, who adds combo time, etc. scoring events shouldn't be created manually.
public class ScoreText
{
	public string type;
	public string variant;
	public string description;
	public string extra;
}

[Serializable]
/// <summary>
/// Score events, the building blocks. Raptor version helps convert data to strings for communication.
/// </summary>
public class DataRaptorScoreEvent
{
	public Vector3 position;
	public string type;
	public string variant;
	public int points;
	public float time;

	public string getString()
	{
		// Invariant culture keeps "." as the decimal mark regardless of the device locale. The fields
		// are split by "*", which no number's minus sign can be taken for.
		return position.x.ToString(CultureInfo.InvariantCulture.NumberFormat)
		+ "*" + position.y.ToString(CultureInfo.InvariantCulture.NumberFormat)
		+ "*" + position.z.ToString(CultureInfo.InvariantCulture.NumberFormat)
		+ "*" + type + "*" + variant + "*" + points.ToString(CultureInfo.InvariantCulture.NumberFormat) + "*" + time.ToString(CultureInfo.InvariantCulture.NumberFormat);
	}
}

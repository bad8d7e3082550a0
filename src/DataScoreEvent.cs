/*
 * Captures one scoring event and can flatten it into a single "**"-delimited string.
 */
using UnityEngine;
using System.Globalization;

[System.Serializable]
public class DataScoreEvent {
	public Vector3 position = new Vector3();
	public string type = "";
	public string variant = "";
	public string typeVariant = "";
	public int points = 0;
	public int combo = 0;
	public float levelTime = 0;
	public float gameTime = 0;
	public string id  = "";
	
	
	public DataScoreEvent ( string type, string variant, int points, int combo, Vector3 position, float levelTime, float gameTime, string id ) {
		this.position = position;
		this.type = type;
		this.variant = variant;
		this.points = points;
		this.combo = combo;
		this.levelTime = levelTime;
		this.gameTime = gameTime;
		this.id = id;
		
		// Computed only here, so later changes to type or variant do not update it; e.g. "jump"
		// and "double" give "jump-double".
		typeVariant = string.Format("{0}-{1}", type, variant);
	}
	
	
	public override string ToString () {
		// Field order is x, y, z, type, variant, points, combo, levelTime, gameTime, id, and
		// typeVariant is left out. Numbers use the invariant culture, so the decimal separator
		// does not depend on locale.
		return position.x.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "**" + position.y.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "**" + position.z.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "**" + type + "**" + variant + "**" + points.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "**" + combo.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "**" + levelTime.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "**" + gameTime.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "**" + id;
	}
}

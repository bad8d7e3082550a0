/*
 * Holds one named statistic with a float for each scope and formats it for display according to
 * its record type. Each scope is stored at the index given by casting the scope enum to int.
 * Reads, writes and additions that hit an index past the array's end log an error instead of
 * throwing; reads and additions then return 0.
 */
using UnityEngine;

[System.Serializable]
public class DataRecord {
	public string name = "";
	public EnumRecordType type = EnumRecordType.Int;
	/// <summary>
	/// Read by RecordKeeper.Save: when true, smaller values count as improvements and a slot
	/// holding 0 is treated as empty.
	/// </summary>
	public bool lowIsBetter = false;
	/// <summary>
	/// RecordKeeper's Awake replaces this with a fresh three-slot array, so any values set here are
	/// not kept.
	/// </summary>
	public float[] values = new float[]{0, 0, 0};
	
	
	public string GetString (EnumRecordScope scope) {
		float value = GetValue(scope);
		string stringValue = "";
		switch (type) {
			case EnumRecordType.Int:
				// Rounds to a whole number with the current culture's group separator, e.g.
				// 12345.6 gives "12,346" under a comma-separator culture.
				stringValue = string.Format("{0:#,0}", value);
				break;
			case EnumRecordType.Float:
				stringValue = string.Format("{0:0.00}", value);
				break;
			case EnumRecordType.Time:
				stringValue = Helpers.FormatTime(value);
				break;
			case EnumRecordType.Distance:
				stringValue = string.Format("{0:0.00}m", value);
				break;
		}
		return stringValue;
	}
	
	
	public void SetValue (EnumRecordScope scope, float value) {
		if ((int)scope >= values.Length)
			Debug.LogError("DataRecord.SetValue() out of range on " + name + ", Scope: " + scope);
		else
			values[(int)scope] = value;
	}

	
	public float GetValue () {	
		return GetValue(EnumRecordScope.Level);
	}

	public float GetValue (EnumRecordScope scope) {	
		if ((int)scope >= values.Length)
			Debug.LogError("DataRecord.GetValue() out of range on " + name + ", Scope: " + scope);
		else
			return values[(int)scope];
			
		return 0;
	}
	
	
	public float GetLevel () {
		return GetValue(EnumRecordScope.Level);
	}
	
	
	public float GetGame () {
		return GetValue(EnumRecordScope.Game);
	}
	
	
	public float GetGlobal () {
		return GetValue(EnumRecordScope.Global);
	}
	
	
	public float AddToValue (EnumRecordScope scope, float add) {
		if ((int)scope >= values.Length)
			Debug.LogError("DataRecord.AddToValue() out of range on " + name + ", Scope: " + scope);
		else {
			values[(int)scope] = values[(int)scope] + add;
			return values[(int)scope];
		}
		
		return 0;
	}
}

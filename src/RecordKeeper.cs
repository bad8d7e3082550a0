/*
 * Holds the game's records as one instance kept across scene loads, with a name lookup built in
 * Awake. Start subscribes to the messenger, so new-game and new-level messages clear the Game and
 * Level slots. Login and profile-save messages copy the Global slots from and to a profile. An
 * unknown name logs a warning, then reads return 0, AddTo returns null and Save returns 0.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Keeper of all records in the game.
/// </summary>
[System.Serializable]
[AddComponentMenu("Library/Scoring/Record Keeper")]
public class RecordKeeper : MonoBehaviour {
	public static RecordKeeper instance;
	public static RecordKeeper use;
	
	public DataRecord[] records;
	
	public Hashtable lookup = new Hashtable();
	
	
	
	public void Awake () {
		if (instance) {
			Destroy(gameObject);
		}
		else {
			instance = this;
			use = this;
			DontDestroyOnLoad(this);
			
			// If two records share a name, the later one replaces the earlier in lookup, but both
			// stay in records.
			foreach (DataRecord record in records) {
				lookup[record.name] = record;
				// Every record starts with three zeroed slots, one per scope index.
				record.values = new float[3];
			}
		}
	}
	
	
	public void Start () {
		// Only the surviving instance subscribes, so messages are not handled twice.
		if (instance != this)
			return;

		// Listening by type delivers the _Evvivan* and _New* messages as handlers.
		Messenger.instance.Listen("evvivan", this);
		Messenger.instance.Listen("game", this);
	}
	
	

	public void NewGame () {
		foreach (DataRecord record in records) {
			record.SetValue(EnumRecordScope.Game, 0);
		}
		// A new game also starts a new level, so both the Game and Level slots are cleared while
		// Global is kept.
		NewLevel();
	}
	
	
	public void NewLevel () {
		foreach (DataRecord record in records) {
			record.SetValue(EnumRecordScope.Level, 0);
		}
	}
	
	
	public DataRecord Get ( string name ) {
		return GetRecord(name);
	}
	
	
	public float GetValue ( string name, EnumRecordScope scope ) {
		DataRecord record = GetRecord(name);
		if (record == null)
			return 0;
			
		return record.GetValue(scope);
	}
	
	
	public float GetValue ( string name ) {
		return GetValue(name, EnumRecordScope.Level);
	}
	
	
	public DataRecord AddTo ( string name, float value ) {
		DataRecord record = GetRecord(name);
		if (record == null) {
			Debug.LogWarning("Unknown record: " + name);
			return null;
		}
		
		// Adds to every slot, so one call raises all three scopes together; e.g. adding 2 to {1,
		// 5, 40} gives {3, 7, 42}.
		for (int i = 0; i < record.values.Length; i++) {
			record.values[i] = record.values[i] + value;
		}
		
		return record;
	}


	public DataRecord AddTo ( string name ) {	
		return AddTo(name, 1f);
	}


	/// <summary>
	/// Keeps the best value in each scope and returns 1, 2 or 3 for the highest scope improved, or
	/// 0 if none. With lowIsBetter, a slot at 0 holds no record yet, so any value fills it.
	/// </summary>
	public int Save ( string name, float value ) {
		DataRecord record = GetRecord(name);
		if (record == null)
			return 0;
		
		int result = 0;
		if (record.lowIsBetter) {
			for (int i = 0; i < record.values.Length; i++) {
				// E.g. with slots {12, 0, 9} and value 10, slot 0 improves, slot 1 fills because
				// it is 0, and slot 2 keeps 9, so the result is 2.
				if (value < record.values[i] || record.values[i] == 0) {
					record.values[i] = value;
					result = i + 1;
				}
			}
		}
		else {
			for (int i = 0; i < record.values.Length; i++) {
				if (value > record.values[i]) {
					record.values[i] = value;
					result = i + 1;
				}
			}
		}
		
		return result;
	}
	
	
	public string SerializeRecords ( EnumRecordScope scope ) {
		string result = "";
		foreach (DataRecord record in records) {
			// Each entry is the name, the formatted value and the raw value separated by "{*}" and
			// ended by "{|}"; an empty records array yields an empty string.
			result += record.name + "{*}" + record.GetString(scope) + "{*}" + Helpers.GenericToString(record.GetValue(scope)) + "{|}";
		}
		return result;
	}
	
	
	public string SerializeRecords () {
		return SerializeRecords(EnumRecordScope.Game);
	}
	
	
	public void _NewGame ( MessageNewGame msg ) {
		NewGame();
	}
	
	
	public void _NewLevel ( MessageNewLevel msg ) {
		NewLevel();
	}
	
	
	public void _EvvivanLogin ( MessageEvvivanLogin msg ) {
		foreach (DataRecord record in records) {
			if (record.type == EnumRecordType.Int) {
				// Int records are read with GetInt and all other types with GetFloat, which
				// matches how _EvvivanSaveProfile writes them.
				record.SetValue(EnumRecordScope.Global, msg.profile.GetInt(record.name, 0));
			}
			else {
				record.SetValue(EnumRecordScope.Global, msg.profile.GetFloat(record.name, 0f));
			}
		}
	}
	
	
	public void _EvvivanSaveProfile ( MessageEvvivanSaveProfile msg ) {
		foreach (DataRecord record in records) {
			if (record.type == EnumRecordType.Int) {
				// The cast truncates toward zero, and in a checked context a value outside int
				// range throws OverflowException instead of wrapping.
				msg.profile.SetInt(record.name, checked((int)record.GetValue(EnumRecordScope.Global)));
			}
			else {
				msg.profile.SetFloat(record.name, record.GetValue(EnumRecordScope.Global));
			}
		}
	}
	
	
	private DataRecord GetRecord ( string name ) {
		// The Hashtable indexer returns null for an absent key, so an unknown name reaches the
		// warning instead of throwing.
		DataRecord r = (DataRecord)lookup[name];
		if (r != null)
			return r;
		else
			Debug.LogWarning("StatKeeper unknown name in Get(): " + name, this);
			
		return null;
	}
}

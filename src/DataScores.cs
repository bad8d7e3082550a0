using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Serializable so the whole score state (totals, time, the three tables and the event list) can be
/// saved as one item.
/// </summary>
[Serializable]
/// <summary>
/// A slew of values and one call to bundle them all up to serialize as a single item.
/// </summary>
public class DataScores
{
	public int total;
	public float time;
	public Hashtable byType;
	public Hashtable byTypeAndVariant;
	public Hashtable byTypeThenVariant;

	/// <summary>
	/// The list of ScoreEvent objects that occurred in this level.
	/// </summary>
	public ArrayList scoreEvents;
	[HideInInspector]
	public ScoreKeeper keeper;

	/// To help screw with cheaters, we want to double-ckeck the score is right at the end.
	private string lastUpdate;

	/// <summary>
	/// Initializes a new instance of the <see cref="DataScores"/> class.
	/// </summary>
	/// <param name='keeper'>
	/// Keeper.
	/// </param>
	public DataScores (ScoreKeeper keeper)
	{
		total = 0;
		time = 0;
		this.keeper = keeper;
		this.lastUpdate = "n";

		byType = new Hashtable();
		byTypeAndVariant = new Hashtable();
		byTypeThenVariant = new Hashtable();
		scoreEvents = new ArrayList();
	}

	/// <summary>
	/// Adds a ScoreEvent, and updates our total.
	/// </summary>
	/// <param name='event'>
	/// Event.
	/// </param>
	public void AddEvent (DataScoreEvent @event)
	{
		// Goes through UpdateTotal rather than adding to total directly, so the encoded lastUpdate
		// copy moves in step with total and CheckTotals keeps passing.
		this.UpdateTotal(@event.points);
		
		// byType maps type to summed points; byTypeAndVariant is keyed by the event's typeVariant
		// string.
		Helpers.HashtableAddTo (byType, @event.type, @event.points);
		Helpers.HashtableAddTo (byTypeAndVariant, @event.typeVariant, @event.points);
		// Each type gets its own inner variant table the first time it is seen, so HashtableAddTo
		// always gets a non-null table.
		if (byTypeThenVariant[@event.type] == null) byTypeThenVariant[@event.type] = new Hashtable();
		Helpers.HashtableAddTo ((Hashtable)byTypeThenVariant[@event.type], @event.variant, @event.points);
		
		// The event list is the third record of the score. CalculateTotal sums it again during
		// CheckTotals.
		this.scoreEvents.Add (@event);
	}

	private void UpdateTotal (int points)
	{
		this.total += points;

		// A null lastUpdate, for example after deserialization, is reset to the constructor's
		// starting value before being parsed.
		if (this.lastUpdate == null) this.lastUpdate = "n";
		// The stored text is decoded, has the points added, and is encoded again. It is never kept
		// as a plain number.
		int lastUpdateDecoded = int.Parse (Evvivan.TextFlip(this.lastUpdate), CultureInfo.InvariantCulture.NumberFormat);
		lastUpdateDecoded += points;
		this.lastUpdate = Evvivan.TextFlip (lastUpdateDecoded.ToString (CultureInfo.InvariantCulture.NumberFormat));
	}

	/// <summary>
	/// Check if our total and the encoded 'last update' are consistent.
	/// </summary>
	public bool CheckTotals ()
	{
		int validate = int.Parse (Evvivan.TextFlip(this.lastUpdate), CultureInfo.InvariantCulture.NumberFormat);

		// All three must agree: the running total, the decoded copy, and a fresh sum over
		// scoreEvents. If any one differs, the check fails.
		if (this.total == validate && validate == this.CalculateTotal ())
			return true;
		else
			return false;
	}

	public int CalculateTotal ()
	{
		int total = 0;
		foreach (DataScoreEvent @event in scoreEvents)
		{
			total += @event.points;
		}
		return total;
	}
	
	/// <summary>
	/// Gets the total score if the scores are okay, otherwise zero.
	/// </summary>
	/// <returns>
	/// The total score.
	/// </returns>
	public int GetTotalSafe ()
	{
		// A failed consistency check yields 0 rather than the stored total.
		return (this.CheckTotals() ? this.total : 0);
	}
	
	public int GetScoreForType (string type)
	{
		if (byType[type] != null)
			return (int)byType[type];
		else
			return 0;
	}
	
	public ScoreDisplayList GetTypesDisplay (int filter)
	{
		ScoreDisplayList array = new ScoreDisplayList();
		var keys = this.byType.Keys;
		foreach (string type in keys)
		{
			int value = (int)byType[type];
			// filter 0 keeps every entry, -1 keeps only negative sums, and 1 keeps zero and
			// positive sums. Any other value keeps nothing.
			if (filter == 0 || (filter == -1 && value < 0) || (filter == 1 && value >= 0))
			{
				array.Add (new ScoreDisplay(value, keeper.GetDescription(type), keeper.GetExtraText(type), keeper.defaultFormat));
			}
		}
		return array;
	}

	public ScoreDisplayList GetVariantsDisplay (string type, int filter)
	{
		ScoreDisplayList array = new ScoreDisplayList();
		// A type with no events has no inner table, so an empty list is returned.
		Hashtable variants = (Hashtable)byTypeThenVariant[type];
		if (variants != null)
		{
			var keys = variants.Keys;
			foreach (string variant in keys)
			{
				int value = (int)variants[variant];
				if (filter == 0 || (filter == -1 && value < 0) || (filter == 1 && value >= 0))
				{
					array.Add (new ScoreDisplay(value, keeper.GetDescription(type, variant), keeper.GetExtraText(type, variant), keeper.defaultFormat));
				}
			}
		}
		return array;
	}
	
	public void ShowDebug (string header)
	{
		DebugWatch.Begin (header);
		// scoreEvents can be null after deserialization; it is recreated so Count can be read.
		if(this.scoreEvents == null) scoreEvents = new ArrayList();
		DebugWatch.Add ("Count Events", this.scoreEvents.Count);
		DebugWatch.Add ("Count Types", this.byType.Count);
		DebugWatch.Add ("Count Variants", this.byTypeThenVariant.Count);
		foreach (DictionaryEntry item in byType)
		{
			string name = (string)item.Key;
			int value = (int)item.Value;
			DebugWatch.Add (name, value);
		}
		// Keys here are typeVariant strings. They go into the same watch block as the plain type
		// names.
		foreach (DictionaryEntry item in byTypeAndVariant)
		{
			string name = (string)item.Key;
			int value = (int)item.Value;
			DebugWatch.Add (name, value);
		}
		DebugWatch.End ();
	}
}

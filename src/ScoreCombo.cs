/*
 * Holds the tuning and live state of one combo type. ScoreKeeper raises currentCombo on each
 * matching event, extends currentTime through AddTime and reads the magnifier getters to scale
 * points. It calls Reset once the timer runs out.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
/// <summary>
/// Used to store and sort lists of score types that go in combos.
/// </summary>
public class ScoreCombo
{
	public string type;
	public string name;
	public Color color = Color.white;
	public float timeIncrease = 2f;
	public float maxTime = 8f;
	public float maxDisplay = 3f;
	public float influenceOthers = 1f;
	public float influencedByOthers = 0.25f;
	public float magnifierSame = 0.75f;
	public float magnifierToOthers = 0.25f;
	public float magnifierFromOthers = 1f;
	public float magnifierPow = 0.7f;
	public int degradeLow = 4;
	public int degradeHigh = 10;
	[HideInInspector]
	public float currentTime = 0;
	[HideInInspector]
	public int currentCombo = 0;
	[HideInInspector]
	public ArrayList events = new ArrayList();

	/// <summary>
	/// The base increase is scaled by Helpers.PercentInRange of the current count, taken between
	/// degradeHigh and degradeLow.
	/// </summary>
	public float GetTimeIncrease () { return this.timeIncrease * Helpers.PercentInRange (this.currentCombo, this.degradeHigh, this.degradeLow); }
	public float GetMagnifierSame () { return this.magnifierSame * this.currentCombo; }
	public float GetMagnifierToOthers () { return this.magnifierToOthers * this.currentCombo; }
	public float GetMagnifierFromOthers () { return this.magnifierFromOthers; }

	public float AddTime (float time)
	{
		// Time is held between 0 and maxTime; with the default of 8, a combo at 7s that is given
		// 2s more stops at 8.
		currentTime = Mathf.Clamp (currentTime + time, 0, maxTime);
		return currentTime;
	}

	public void AddEvent (DataScoreEvent @event)
	{
		events.Add (@event);
	}
	
	public void Reset ()
	{
		currentCombo = 0;
		// currentTime is not touched here, because the caller resets only after the timer has
		// already reached zero.
		events = new ArrayList();
	}
	
	public DataScoreEvent GetLastEvent ()
	{
		if (events.Count == 0)
			return null;
		else
		{
			DataScoreEvent l = (DataScoreEvent)events[events.Count-1];
			return l;
		}
	}

	public void ShowDebug ()
	{
		DebugWatch.Add ("Combo "+this.type+": Time", this.currentTime);
		DebugWatch.Add ("Combo "+this.type+": Current", this.currentCombo);
	}
}

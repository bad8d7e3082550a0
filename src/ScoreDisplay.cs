/*
 * Builds formatted score rows and keeps them in a list that can be sorted by value or name, or
 * shuffled. Every change to the list rebuilds a typed array copy, so callers can read either form.
 */
using System;
using System.Collections;

[Serializable]
public class SortScoreDisplayValue : IComparer
{
	private bool ascending;
	
	public SortScoreDisplayValue (bool ascending) { this.ascending = ascending; }
	
	virtual public int Compare (object a, object b)
	{
		var one = (ScoreDisplay)a;
		var two = (ScoreDisplay)b;
		// Swapping the operands reverses the order, so passing false sorts the largest raw value
		// first.
		if (this.ascending)
			return one.rawValue.CompareTo(two.rawValue);
		else
			return two.rawValue.CompareTo(one.rawValue);
	}
}

[Serializable]
public class SortScoreDisplayName : IComparer
{
	private bool ascending;
	
	public SortScoreDisplayName (bool ascending) { this.ascending = ascending; }
	
	virtual public int Compare (object a, object b)
	{
		var one = (ScoreDisplay)a;
		var two = (ScoreDisplay)b;
		// string.CompareTo compares by the current culture's rules, not ordinally.
		if (this.ascending)
			return one.name.CompareTo (two.name);
		else
			return two.name.CompareTo (one.name);
	}
}

[Serializable]
/// <summary>
/// Used to store and sort lists of score types that go in combos.
/// </summary>
public class ScoreDisplay
{
	public float rawValue;
	public string score;
	public string name;
	public string text;

	public ScoreDisplay (float value, string name, string text, ScoreDisplayFormat format)
	{
		this.Initialize(value, name, text, format);
	}

	public ScoreDisplay (float value, string name)
	{
		this.Initialize(value, name, string.Empty, ScoreDisplayFormat.Default);
	}

	public ScoreDisplay (float value, string name, string text)
	{
		this.Initialize(value, name, text, ScoreDisplayFormat.Default);
	}

	private void Initialize (float value, string name, string text, ScoreDisplayFormat format)
	{
		this.rawValue = value;
		this.name = name;
		this.text = text;
		this.FormatScore(format);
	}

	public void FormatScore (ScoreDisplayFormat format)
	{
		// Default is treated as Commas; a format value with no case below leaves score unchanged.
		if (format == ScoreDisplayFormat.Default) format = ScoreDisplayFormat.Commas;
		switch (format)
		{
			case ScoreDisplayFormat.Commas:
				// Rounds to a whole number with group separators from the current culture, so
				// 1234567.8 shows as 1,234,568 under an English culture.
				this.score = string.Format("{0:#,0}", this.rawValue);
				break;
			case ScoreDisplayFormat.Money:
				this.score = Helpers.FormatMoney(this.rawValue);
				break;
			case ScoreDisplayFormat.Time:
				this.score = Helpers.FormatTime(this.rawValue);
				break;
			case ScoreDisplayFormat.Percent:
				// rawValue is read as a fraction: 0.256 becomes 25.60%.
				this.score = string.Format("{0:0.00}%", this.rawValue*100);
				break;
		}
	}
}

[Serializable]
/// <summary>
/// A simple wrapper around ArrayList with a 'total' field that knows how to handle sorting of ScoreDisplay fields.
/// </summary>
public class ScoreDisplayList
{
	/// <summary>
	/// displays mirrors array and is rebuilt after each Add, sort or shuffle; total is raised only
	/// by Add, so reordering leaves it unchanged.
	/// </summary>
	public ScoreDisplay[] displays;
	public ArrayList array;
	public float total;

	public ScoreDisplayList ()
	{
		this.displays = new ScoreDisplay[0];
		this.array = new ArrayList();
		this.total = 0;
	}

	public void Add (ScoreDisplay display)
	{
		this.array.Add (display);
		// Rebuilding the array on every Add means that adding n rows copies the list n times.
		this.BakeArray();
		this.total += display.rawValue;
	}

	private void BakeArray ()
	{
		this.displays = (ScoreDisplay[])this.array.ToArray(typeof(ScoreDisplay));
	}

	public void SortByValue (bool ascending)
	{
		this.array.Sort (new SortScoreDisplayValue(ascending));
		this.BakeArray();
	}
	
	public void SortByValue ()
	{
		// Value sorts default to descending order, while name sorts default to ascending.
		this.SortByValue (false);
	}

	public void SortByName (bool ascending)
	{
		this.array.Sort (new SortScoreDisplayName(ascending));
		this.BakeArray();
	}
	
	public void SortByName ()
	{
		this.SortByName (true);
	}
	
	public void Shuffle ()
	{
		Helpers.ShuffleArrayList (array);
		this.BakeArray();
	}
}

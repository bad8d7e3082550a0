/*
 * Keeps the running score in one object that survives scene loads. ScoreEvent scales incoming
 * points by the combo of their type, rounds them to a multiple of normalize and records the event
 * in both the game and the level score sets. Update advances the clocks and drains combo timers,
 * reporting and resetting a combo when its time runs out. Awake builds the lookups used for
 * display text, and NewGame or NewLevel, called directly or through Messenger, replace the score
 * sets.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
[AddComponentMenu("Library/Scoring/Score Keeper")]
public class ScoreKeeper : MonoBehaviour
{
	public bool debug = false;
	public int normalize = 50; //Normalize all of those points coming in.
	public ScoreDisplayFormat defaultFormat = ScoreDisplayFormat.Default;
	/// <summary>
	/// Combos are found by type through comboLookup, so a later combo with the same type replaces
	/// an earlier one in the lookup while both still tick in Update.
	/// </summary>
	public ScoreCombo[] combos = new ScoreCombo[1] { new ScoreCombo() };
	public ScoreText[] descriptions;
	private Hashtable descriptionsLookup = new Hashtable();
	public DataScoreBonus[] bonuses;
	private Hashtable bonusesLookup = new Hashtable();

	[HideInInspector]
	public DataScores scoresGame;
	[HideInInspector]
	public DataScores scoresLevel;
	private Hashtable comboLookup = new Hashtable();
	[HideInInspector]
	public GameObject manager;
	[HideInInspector]
	public string levelID = string.Empty;

	public static ScoreKeeper instance;

	public void Awake ()
	{
		//Ensures only one global scorekeeper that lives across levels
		if (instance != null) {
			// A second ScoreKeeper destroys its own GameObject, leaving the first instance and its
			// scores in place.
			Destroy (gameObject);
		} else {
			DontDestroyOnLoad (this);
			instance = this;
			
			foreach (ScoreCombo combo in combos)
			{
				this.comboLookup[combo.type] = combo;
			}
			foreach (ScoreText text in descriptions)
			{
				// Descriptions are keyed as type-variant; lookups by type alone use an empty
				// variant, so their key ends in a dash.
				this.descriptionsLookup[text.type + "-" + text.variant] = text;
			}
			foreach (DataScoreBonus bonus in bonuses)
			{
				this.bonusesLookup[bonus.name] = bonus;
				ScoreText newText = new ScoreText();
				newText.type = "bonus";
				newText.variant = bonus.name;
				newText.description = bonus.display;
				newText.extra = bonus.description;
				// Each bonus also gets a description under the bonus type, so
				// GetDescription("bonus", name) returns its display text and GetExtraText returns
				// its description.
				this.descriptionsLookup["bonus-" + bonus.name] = newText;
			}
			NewGame ();
		}
	}

	public void Start () {
		Messenger.use.Listen("game", this);
	}

	public void NewGame () {
		scoresGame = new DataScores (this);
		NewLevel ();
	}
	
	public void NewLevel ()
	{
		scoresLevel = new DataScores (this);
		foreach (ScoreCombo combo in combos)
		{
			// Combo counts and timers restart with each level, while each combo's events list
			// stays until Reset.
			combo.currentCombo = 0;
			combo.currentTime = 0;
		}
	}

	public object GetCombo (string type)
	{
		return this.comboLookup[type];
	}
	
	public string GetDescription (string type)
	{
		return this.GetDescription(type, string.Empty);
	}
	
	public string GetDescription (string type, string variant)
	{
		ScoreText text = (ScoreText)this.descriptionsLookup[type + "-" + variant];
		if (text != null)
			return text.description;
		else
			return Helpers.Capitalize((variant != string.Empty ? variant : type));
	}
	
	public string GetExtraText (string type)
	{
		return this.GetExtraText(type, string.Empty);
	}
	
	public string GetExtraText (string type, string variant)
	{
		ScoreText text = (ScoreText)this.descriptionsLookup[type + "-" + variant];
		if (text != null)
			return text.extra;
		else
			return string.Empty;
	}

	public DataScoreEvent ScoreEvent (string type, string variant, int points)
	{
		return this.ScoreEvent(type, variant, points, Vector3.zero);
	}

	public DataScoreEvent ScoreEvent (string type, string variant, int points, Vector3 position)
	{
		ScoreCombo combo = null;
		if (comboLookup[type] != null)
		{
			combo = (ScoreCombo)comboLookup[type];
			combo.currentCombo++;
			float timeIncrease = combo.GetTimeIncrease();
			combo.AddTime(timeIncrease);
			// Other active combos gain a share of this increase: if the increase is 2s, then with
			// default factors each gains 2 × 1 × 0.25 = 0.5s.
			float influence = timeIncrease*combo.influenceOthers;
			foreach (ScoreCombo other in combos)
			{
				if (other == combo) continue;
				if (other.currentCombo > 0) other.AddTime(influence*other.influencedByOthers);
			}

			float magnify = combo.GetMagnifierSame();
			foreach (ScoreCombo other in combos)
			{
				if (other == combo) continue;
				if (other.currentCombo > 0) magnify += other.GetMagnifierToOthers()*combo.GetMagnifierFromOthers();
			}
			// With defaults and no other active combo, the first event gives 0.75^0.7 ≈ 0.82, so
			// 100 points become 81; the second gives 1.5^0.7 ≈ 1.33, so 100 points become 132.
			magnify = Mathf.Pow(magnify, combo.magnifierPow);
			points = (int)(points * magnify);
		}
		else if (type != "bonus")
			Debug.LogWarning(String.Format("Tried to score an unknown combo type: '{0}'", type));
		
		if (this.normalize != 0)
		{
			// Integer division truncates toward zero, so with normalize 50 the value 81 becomes 50
			// and -130 becomes -100.
			points = points/this.normalize;
			points *= this.normalize;
		}

		int combo_num = combo == null ? 0 : combo.currentCombo;
		DataScoreEvent @event = new DataScoreEvent(type, variant, points, combo_num, position, this.scoresLevel.time, this.scoresGame.time, this.levelID);
		// The game set, the level set and the combo's list all share one event object.
		this.scoresGame.AddEvent (@event);
		this.scoresLevel.AddEvent(@event);
		if (combo != null) combo.AddEvent(@event);
		
		return @event;
	}

	//score bonus
	//find the bonus, score it
	public DataScoreEvent Bonus (string name)
	{
		if (Global.instance.debug) Debug.Log("Scoring Bonus: " + name);
		DataScoreBonus bonus = (DataScoreBonus)this.bonusesLookup[name];
		if (bonus == null)
		{
			Debug.LogWarning("No bonus found: " + name);
			return null;
		}
		else
		{
			return this.Bonus(name, bonus.points);
		}
	}
	
	public DataScoreEvent Bonus (string name, int points)
	{
		if (this.bonusesLookup[name] == null) Debug.LogWarning("Scoring an unknown bonus: " + name);
		// Bonuses score as type bonus with the name as variant. Unless a combo has type bonus,
		// they skip combo scaling but are still normalized.
		DataScoreEvent @event = this.ScoreEvent("bonus", name, points);
		return @event;
	}

	//Clock time is in seconds, based on deltaTime, it's not milliseconds
	public void Update ()
	{
		scoresLevel.time += Time.deltaTime;
		scoresGame.time += Time.deltaTime;
		foreach (ScoreCombo combo in combos)
		{
			float last = combo.currentTime;
			combo.currentTime -= Time.deltaTime;
			// Clamping to zero lets the check below fire once, on the frame the timer first
			// reaches zero; on later frames last is already zero, so the check is skipped.
			if (combo.currentTime < 0)
				combo.currentTime = 0;
			//If this is changed by right around 0
			if (!Mathf.Approximately (last, 0) && Mathf.Approximately(combo.currentTime, 0))
			{
				if (this.manager)
					this.manager.SendMessage("Score_ComboDone", combo, SendMessageOptions.DontRequireReceiver);
				combo.Reset();
			}
		}
		// Debug output needs both this flag and the global debug flag that ShowDebug checks.
		if (this.debug) this.ShowDebug();
	}

	public void SendLevelLog ()
	{
		string log = string.Empty;
		foreach (DataScoreEvent item in scoresLevel.scoreEvents)
		{
			// Each event's text is followed by a bar, so the log ends with one.
			log += item.ToString() + "|";
		}
		
		EvvivanForm form = Evvivan.GetForm ();
		form.AddField ("scorelog", log);
		form.Submit ("player_game_log");
	}

	//Shows the debug values if global debugging is on
	public void ShowDebug ()
	{
		if (!Global.instance.debug) return;

		DebugWatch.Begin("ScoreKeeper");
		DebugWatch.Add ("Score Game", this.scoresGame.total);
		DebugWatch.Add ("Score Level", this.scoresLevel.total);
		foreach (ScoreCombo combo in this.combos)
		{
			combo.ShowDebug();
		}
		DebugWatch.End();

		scoresGame.ShowDebug ("ScoreKeeper Game");
		scoresLevel.ShowDebug ("ScoreKeeper Level");
	}

	//A form of message communication whereby some other object can ask this object to do something.
	//Messenger List: NewGame, game, (NewGame)
	//Why make these a part of the Messenger system if there's already SendMessageUpwards?
	//By having them in Messenger, a callback in Start is all it takes to activate the script.
	public void _NewGame (MessageNewGame msg)
	{
		this.NewGame();
	}

	public void _NewLevel (MessageNewLevel msg)
	{
		this.NewLevel();
	}
}

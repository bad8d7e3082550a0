/*
 * Keeps the game's score and stat tables, turning gameplay messages into points. NewGame loads
 * lifetime records from the profile, calls NewLevel to seed the per-level notes and combo tables,
 * and registers this object on the message channels. The handlers then feed ScoreEvent, which
 * grows per-category combos, applies the combo multiplier, rounds and caps the points, and adds
 * them through AddScore. Update runs the combo timers down and OnGUI draws them; CalculateBonuses
 * adds end-of-level bonuses; SaveProfile and SaveLeaderboards write results out. Handlers depend
 * on NewLevel having run, because they read notes and combo entries that it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[AddComponentMenu("Global/Score")]
public class GlobalScore : MonoBehaviour {
	public Color colorComboKill;
	public Color colorComboStunt;
	public Color colorComboCapture;
	public Color colorComboDamage;
	public Color colorComboOrb;
	public Hashtable events;
	public Hashtable notes;
	public Hashtable records;
	/// <summary>
	/// Base seconds a combo timer gains per scored event; ScoreEvent shrinks it as the combo count
	/// grows.
	/// </summary>
	public float comboIncrease;
	public float comboTimeout;
	/// <summary>
	/// Upper bound Update clamps combo timers to, while comboTimeout only scales the meter width in
	/// OnGUI.
	/// </summary>
	public float comboMaxTime;
	/// <summary>
	/// Multiplier weights: each repeat of the scoring category adds the first, and each running
	/// count in another category adds the second.
	/// </summary>
	public float comboMagnifierSame;
	public float comboMagnifierDifferent;
	public int scoreTotal;
	public int scoreLevel;
	/// <summary>
	/// Bonus entries from the last CalculateBonuses call, each already added to the score.
	/// </summary>
	public ArrayList postBonus;
	public Hashtable scoreByCategory;
	/// <summary>
	/// Points per "type-variant" key; unlike scoreByCategory, NewLevel never clears it, so it spans
	/// every level this component has scored.
	/// </summary>
	public Hashtable scoreByCategoryType;
	public ArrayList scoreLog;
	/// <summary>
	/// Time.time of the last jump that passed StuntJump's 1.5 s debounce; EnemyKilled reads it with
	/// lastJumpMessage to spot jumpkills.
	/// </summary>
	float lastJump;
	MessageStuntJump lastJumpMessage;
	/// <summary>
	/// Per-category combo tables keyed by the categories NewLevel puts in comboText; comboTime
	/// holds seconds left and comboValue the current count.
	/// </summary>
	Hashtable comboColors = new Hashtable();
	Hashtable comboTime = new Hashtable();
	Hashtable comboValue = new Hashtable();
	Hashtable comboText = new Hashtable();
	/// <summary>
	/// Distinct catchers that have received a raptor; only the constructor resets it.
	/// </summary>
	ArrayList usedCatchers;
	/// <summary>
	/// Raptor captures since the capture combo last expired in Update.
	/// </summary>
	int raptorCaptureCombo;
	public static GlobalScore instance;

	public GlobalScore() {
		colorComboKill = Color.red;
		colorComboStunt = Color.blue;
		colorComboCapture = Color.yellow;
		colorComboDamage = Color.yellow;
		colorComboOrb = Color.yellow;
		events = new Hashtable();
		notes = new Hashtable();
		records = new Hashtable();
		comboIncrease = 3f;
		comboTimeout = 3f;
		comboMaxTime = 8f;
		comboMagnifierSame = 0.75f;
		comboMagnifierDifferent = 0.25f;
		scoreTotal = 0;
		scoreLevel = 0;
		postBonus = new ArrayList();
		scoreByCategory = new Hashtable();
		scoreByCategoryType = new Hashtable();
		scoreLog = new ArrayList();
		lastJump = 0f;
		usedCatchers = new ArrayList();
		raptorCaptureCombo = 0;
	}

	public void Awake() {
		// Keeps one instance: a later copy destroys its own game object, and the first one becomes
		// a root object.
		if (GlobalScore.instance != null) {
			UnityEngine.Object.Destroy (gameObject);
		} else {
			GlobalScore.instance = this;
			transform.parent = null;
		}
	}

	public void GameOver() {
		// Zeroing the timers stops both Update's countdown and OnGUI's meters, which only act on
		// timers above 0.
		foreach(string key in comboText.Keys) {
			comboValue[key] = 0;
			comboTime[key] = 0;
		}
	}

	public void NewGame() {
		// This reset is overwritten below by the profile's saved "Total Score", so scoreTotal
		// carries over between games.
		scoreTotal = 0;
		NewLevel();
		EvvivanProfile profile = Evvivan.instance.profile;
		// Lifetime bests and totals; RecordTest compares new values with these, and SaveProfile
		// writes them back.
		records["Farthest Toss"] = profile.GetFloat("Farthest Toss", 0);
		records["Farthest Jump"] = profile.GetFloat("Farthest Jump", 0);
		records["Longest 2-Wheel"] = profile.GetFloat("Longest 2-Wheel", 0);
		records["Longest Airtime"] = profile.GetFloat("Longest Airtime", 0);
		records["Farthest Jumpkill"] = profile.GetFloat("Farthest Jumpkill", 0);
		records["Total Jump Distance"] = profile.GetFloat("Total Jump Distance", 0);
		records["Total Raptor Kills"] = profile.GetInt("Total Raptor Kills", 0);
		records["Total Pteranodon Kills"] = profile.GetInt("Total Pteranodon Kills", 0);
		records["Total Raptors Caught"] = profile.GetInt("Total Raptors Caught", 0);
		records["Total Pteranodons Caught"] = profile.GetInt("Total Pteranodons Caught", 0);
		records["Total Crates Caught"] = profile.GetInt("Total Crates Caught", 0);
		records["High Scoring Games"] = profile.GetInt("High Scoring Games", 0);
		scoreTotal = profile.GetInt("Total Score", 0);
		// Registers this object on each channel; the message handlers below only run for messages
		// delivered this way.
		OldMessage.instance.Listen("enemy", gameObject);
		OldMessage.instance.Listen("stunt", gameObject);
		OldMessage.instance.Listen("chain", gameObject);
		OldMessage.instance.Listen("catcher", gameObject);
		OldMessage.instance.Listen("jeep", gameObject);
		OldMessage.instance.Listen("orbs", gameObject);
		OldMessage.instance.Listen("profile", gameObject);
		OldMessage.instance.Listen("gameloop", gameObject);
	}

	/// <summary>
	/// Writes keys one by one; each key is assigned inline and then used as the records lookup.
	/// </summary>
	public void SaveProfile(EvvivanProfile profile) {
		// Each records entry must hold a boxed value of the unboxed type, float or int, as NewGame
		// loaded it, so NewGame has to run first.
		string key = null;
		profile.SetFloat((key = "Farthest Toss"), RuntimeServices.UnboxSingle(records[key]));
		profile.SetFloat((key = "Farthest Jump"), RuntimeServices.UnboxSingle(records[key]));
		profile.SetFloat((key = "Longest 2-Wheel"), RuntimeServices.UnboxSingle(records[key]));
		profile.SetFloat((key = "Longest Airtime"), RuntimeServices.UnboxSingle(records[key]));
		profile.SetFloat((key = "Farthest Jumpkill"), RuntimeServices.UnboxSingle(records[key]));
		profile.SetFloat((key = "Total Jump Distance"), RuntimeServices.UnboxSingle(records[key]));
		profile.SetInt((key = "Total Raptor Kills"), RuntimeServices.UnboxInt32(records[key]));
		profile.SetInt((key = "Total Pteranodon Kills"), RuntimeServices.UnboxInt32(records[key]));
		profile.SetInt((key = "Total Raptors Caught"), RuntimeServices.UnboxInt32(records[key]));
		profile.SetInt((key = "Total Pteranodons Caught"), RuntimeServices.UnboxInt32(records[key]));
		profile.SetInt((key = "Total Crates Caught"), RuntimeServices.UnboxInt32(records[key]));
		profile.SetInt((key = "Total Score"), scoreTotal);
		profile.SetInt((key = "High Scoring Games"), RuntimeServices.UnboxInt32(records[key]));
	}

	public void SaveLeaderboards(EvvivanForm form) {
		// The level score comes from the Protected "versionInfo" counter, which AddScore grows
		// alongside scoreLevel.
		form.AddField("_score", Protected.instance.GetInt("versionInfo"));
		// A category with no entry or a total of 0 is sent as 0; the call is resolved at run time,
		// so the AddField overload follows the boxed value's type.
		UnityRuntimeServices.Invoke(form, "AddField", new object[] { "_score_stunt", (!RuntimeServices.ToBool(scoreByCategory["stunt"])) ? 0 : scoreByCategory["stunt"] }, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(form, "AddField", new object[] { "_score_kill", (!RuntimeServices.ToBool(scoreByCategory["kill"])) ? 0 : scoreByCategory["kill"] }, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(form, "AddField", new object[] { "_score_capture", (!RuntimeServices.ToBool(scoreByCategory["capture"])) ? 0 : scoreByCategory["capture"] }, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(form, "AddField", new object[] { "_score_damage", (!RuntimeServices.ToBool(scoreByCategory["damage"])) ? 0 : scoreByCategory["damage"] }, typeof(MonoBehaviour));
		// These level bests come from the "notes-" keys that RecordTest writes.
		form.AddField("_best_toss", Protected.instance.GetFloat("notes-Farthest Toss"));
		form.AddField("_best_jump", Protected.instance.GetFloat("notes-Farthest Jump"));
		form.AddField("_best_2wheel", Protected.instance.GetFloat("notes-Longest 2-Wheel"));
		form.AddField("_best_jumpkill", Protected.instance.GetFloat("notes-Farthest Jumpkill"));
		UnityRuntimeServices.Invoke(form, "AddField", new object[] { "_stat_raptorkills", notes["Total Raptor Kills"] }, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(form, "AddField", new object[] { "_stat_pteranodonkills", notes["Total Pteranodon Kills"] }, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(form, "AddField", new object[] { "_stat_raptorcaptures", notes["Total Raptors Caught"] }, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(form, "AddField", new object[] { "_stat_pteranodoncaptures", notes["Total Pteranodons Caught"] }, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(form, "AddField", new object[] { "_stat_cratecaptures", notes["Total Crates Caught"] }, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(form, "AddField", new object[] { "_stat_orbscollected", notes["Orbs Collected"] }, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(form, "AddField", new object[] { "_total_jump", notes["Total Jump Distance"] }, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(form, "AddField", new object[] { "_total_airtime", notes["Total Jeep Airtime"] }, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(form, "AddField", new object[] { "_total_raptorair", notes["Total Raptor Time"] }, typeof(MonoBehaviour));
		// Counts distinct type-variant keys ever scored, not only in this level.
		form.AddField("_score_totaltypes", scoreByCategoryType.Count);
	}

	public void NewLevel() {
		// Starts fresh per-level tables; records, scoreTotal and scoreByCategoryType are kept.
		events = new Hashtable();
		notes = new Hashtable();
		scoreLog = new ArrayList();
		scoreByCategory = new Hashtable();
		// Float stats are seeded with 0f and counts with int 0, and handlers later update them
		// with matching Convert calls.
		notes["Farthest Toss"] = 0f;
		notes["Farthest Jump"] = 0f;
		notes["Longest 2-Wheel"] = 0f;
		notes["Longest Airtime"] = 0f;
		notes["Most Rotation"] = 0f;
		notes["Farthest Jumpkill"] = 0f;
		notes["Total Jump Distance"] = 0f;
		notes["Total Jeep Airtime"] = 0f;
		notes["Total 2-Wheel Time"] = 0f;
		notes["Total Raptor Time"] = 0f;
		notes["Total Raptor Kills"] = 0;
		notes["Total Pteranodon Kills"] = 0;
		notes["Total Raptor Airtime"] = 0f;
		notes["Total Raptors Caught"] = 0;
		notes["Total Pteranodons Caught"] = 0;
		notes["Total Crates Caught"] = 0;
		notes["Orbs Collected"] = 0;
		comboColors["kill"] = colorComboKill;
		comboColors["stunt"] = colorComboStunt;
		comboColors["capture"] = colorComboCapture;
		comboColors["damage"] = colorComboDamage;
		comboColors["orb"] = colorComboOrb;
		// The keys of comboText are the combo categories iterated by GameOver, OnGUI and Update; a
		// type outside them, such as "pickup", gets no combo of its own in ScoreEvent.
		comboText["kill"] = "Kill";
		comboText["stunt"] = "Stunt";
		comboText["capture"] = "Export";
		comboText["damage"] = "Damage";
		comboText["orb"] = "Orb";
		foreach(string key in comboText.Keys) {
			comboValue[key] = 0;
			comboTime[key] = 0;
		}
		scoreLevel = 0;
		// Resets the Protected level counter so it matches scoreLevel.
		Protected.instance.SetInt("versionInfo", 0);
	}

	public void OnGUI() {
		GUI.matrix = Global.instance.guiMatrix;
		GUI.skin = Global.instance.defaultSkin;
		GUILayout.Space(10);
		var width = 0f;
		foreach(string key in comboText.Keys) {
			// Only running combos get a meter, drawn in the order of the Hashtable's keys.
			if (Convert.ToSingle(comboTime[key]) > 0) {
				GUI.backgroundColor = (Color)comboColors[key];
				// Width scales the clamped timer to 256 pixels: 1.5 s with a 3 s timeout gives
				// 128, anything at or above 3 s gives 256, and 0.2 s is raised to 0.5 s, giving
				// about 43.
				width = Mathf.Clamp(RuntimeServices.UnboxSingle(comboTime[key]), 0.5f, comboTimeout) / comboTimeout * 256;
				GUILayout.Box(String.Format("{0}x {1}", comboValue[key], comboText[key]), "meter", GUILayout.Width(width));
			}
		}
	}

	public void CalculateBonuses() {
		// Each Bonus call adds its points to scoreLevel at once, so later checks here see the
		// earlier bonuses; a 960k level that earns Elite Stunter reaches 1.01M and counts as a
		// high-scoring game.
		postBonus = new ArrayList();
		if (RuntimeServices.EqualityOperator(notes["Total Raptor Kills"], 0) && scoreLevel > 200000) {
			Bonus(50000, "Pacifism", "No kills and 200k score");
		}
		if (Convert.ToInt32(notes["Total Raptor Kills"]) > 10) {
			Bonus(15000, "Extinction Attempt", "More than 10 raptor kills");
		}
		if (RuntimeServices.ToBool(scoreByCategory["stunt"])) {
			var categoryScore = RuntimeServices.UnboxInt32(scoreByCategory["stunt"]);
			if (categoryScore > 250000) {
				Bonus(50000, "Elite Stunter", "Scored 250k from stunts");
			} else if (categoryScore > 100000) {
				Bonus(15000, "Stunter", "Scored 100k from stunts");
			}
		}
		if (RuntimeServices.ToBool(scoreByCategory["kill"])) {
			var categoryScore = RuntimeServices.UnboxInt32(scoreByCategory["kill"]);
			if (categoryScore > 75000) {
				Bonus(50000, "Elite Killer", "Scored 75k from kills");
			} else if (categoryScore > 20000) {
				Bonus(15000, "Killer", "Scored 20k from kills");
			}
		}
		if (RuntimeServices.ToBool(scoreByCategory["capture"])) {
			if (Convert.ToInt32(scoreByCategory["capture"]) > 200000) {
				Bonus(50000, "Elite Exporter", "Exports total 200k");
			} else if (Convert.ToInt32(scoreByCategory["capture"]) > 100000) {
				Bonus(15000, "Pro Exporter", "Exports total 35k");
			}
		}
		if (Convert.ToInt32(notes["Orbs Collected"]) >= 20) {
			Bonus(30000, "Elite Collector", "Collected 20+ orbs");
		} else if (Convert.ToInt32(notes["Orbs Collected"]) >= 10) {
			Bonus(5000, "Orb Collector", "Collected 10+ orbs");
		}
		// Careful Driving requires a JeepDamage in the scene whose CountRemaining returns 5; with
		// none, the bonus is skipped.
		var jeep = (JeepDamage)UnityEngine.Object.FindObjectOfType(typeof(JeepDamage));
		if (scoreLevel > 100000 && jeep && jeep.CountRemaining() == 5) {
			Bonus(100000, "Careful Driving", "Jeep intact and over 100k points");
		}
		if (scoreLevel == 0) {
			Bonus(50, "A for Effort", "It's a pity grade");
		}
		if (scoreLevel >= 1000000) {
			// Each call made with a million-point level increments the lifetime count of
			// high-scoring games.
			records["High Scoring Games"] = Convert.ToInt32(records["High Scoring Games"]) + 1;
			if (Convert.ToInt32(records["High Scoring Games"]) >= 5) {
				EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(5));
			}
		}
		if (scoreLevel >= 1000000) {
			EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(4));
		}
	}

	public void AddScore(int score) {
		// The total, the level score and the Protected counter grow together; callers pass points
		// that are already final.
		scoreTotal += score;
		scoreLevel += score;
		Protected.instance.AddToInt("versionInfo", score);
	}

	public void Bonus(int score, string text, string explain) {
		// Bypasses ScoreEvent, so bonuses skip the 1.5 factor, combos, rounding, the cap and the
		// gamePlaying check.
		AddScore(score);
		postBonus.Add(new DataScoreDisplay(score, text, explain));
	}

	public void Update() {
		foreach(string key in comboText.Keys) {
			if (Convert.ToSingle(comboTime[key]) > 0) {
				// When a timer crosses below zero this frame, the combo count drops to 0 and a
				// zero-count MessageScoreCombo goes out on "score"; a running capture combo also
				// clears the raptor capture streak.
				var time = Convert.ToSingle(comboTime[key]) - Time.deltaTime;
				if (time < 0) {
					comboValue[key] = 0;
					OldMessage.instance.Send("score", "MessageScoreCombo", new MessageScoreCombo(key, 0));
					if (key == "capture") {
						raptorCaptureCombo = 0;
					}
				}
				// Stores the timer clamped to 0..comboMaxTime, so an expired combo stops at 0 and
				// one extended past the limit by ScoreEvent is pulled back.
				comboTime[key] = Mathf.Clamp(time, 0, comboMaxTime);
			}
		}
	}

	public void MessageOrbCollected(CollectibleOrb orb) {
		String variant = null;
		String text = null;
		// The counter is raised first, so points use the new count: the 10th orb gives 10 × 1000,
		// the 11th 11 × 750 and the 21st 21 × 500, before ScoreEvent's own scaling.
		notes["Orbs Collected"] = Convert.ToInt32(notes["Orbs Collected"]) + 1;
		if (!orb.collected) {
			// A fresh orb shows OrbManager's count plus one, and an already collected orb shows
			// the count unchanged.
			text = String.Format("Orb {0}/100", OrbManager.instance.CountOrbs() + 1);
			variant = "fresh";
		} else {
			text = String.Format("Old Orb ({0})", OrbManager.instance.CountOrbs());
			variant = "old";
		}
		var pointsPerOrb = 1000;
		if (Convert.ToInt32(notes["Orbs Collected"]) > 20) {
			pointsPerOrb = 500;
		} else if (Convert.ToInt32(notes["Orbs Collected"]) > 10) {
			pointsPerOrb = 750;
		}
		ScoreEvent("orb", variant, text, Convert.ToInt32(notes["Orbs Collected"]) * pointsPerOrb);
	}

	public void MessageJeepDamage(MessageJeepDamage message) {
		String variant = null;
		float score = 100;
		String text = null;
		// A jeep with no pieces left is scored as trashed even when the message also marks a piece
		// destroyed; every branch replaces the initial 100.
		if (message.piecesLeft == 0) {
			score = 20000;
			text = "Trashed the Jeep!";
			variant = "brokeall";
			EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(12));
		} else if (message.destroyed) {
			variant = "gone";
			score = 1750;
			text = String.Format("Destroyed {0}!", message.name);
		} else {
			variant = "broke";
			score = 750;
			text = String.Format("Broken {0}!", message.name);
		}
		ScoreEvent("damage", variant, text, (int)score);
	}

	public void MessageCatcher(MessageCatcher message) {
		if (message.raptor) {
			if (message.raptor.capturedAlive) {
				ScoreEvent("capture", "raptoralive", "Live Specimen!", 75000);
			} else {
				ScoreEvent("capture", "raptor", "Raptor Exported!", 35000);
			}
			notes["Total Raptors Caught"] = Convert.ToInt32(notes["Total Raptors Caught"]) + 1;
			records["Total Raptors Caught"] = Convert.ToInt32(records["Total Raptors Caught"]) + 1;
			// The catcher set counts distinct catchers, and the check beside it repeats on each
			// later raptor capture while five are held.
			if (!usedCatchers.Contains(message.catcher)) {
				usedCatchers.Add(message.catcher);
			}
			if (usedCatchers.Count == 5) {
				EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(20));
			}
			// Three raptor captures within one unbroken capture combo trigger the achievement
			// call.
			raptorCaptureCombo++;
			if (raptorCaptureCombo == 3) {
				EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(8));
			}
		} else if (message.pteranodon) {
			notes["Total Pteranodons Caught"] = Convert.ToInt32(notes["Total Pteranodons Caught"]) + 1;
			records["Total Pteranodons Caught"] = Convert.ToInt32(records["Total Pteranodons Caught"]) + 1;
			ScoreEvent("capture", "pteranodon", "Pteranodon Meat!", 75000);
		} else {
			// Any other catch scores its own objectScore; only objects named "Crate" feed the
			// crate counters.
			ScoreEvent("capture", "other", message.caught.objectName + "!", message.caught.objectScore);
			if (message.caught.objectName == "Crate") {
				notes["Total Crates Caught"] = Convert.ToInt32(notes["Total Crates Caught"]) + 1;
				records["Total Crates Caught"] = Convert.ToInt32(records["Total Crates Caught"]) + 1;
				if (RuntimeServices.EqualityOperator(notes["Total Crates Caught"], 20)) {
					EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(11));
				}
			}
		}
		var towable = message.towable;
		if (towable) {
			// A throw counts only if the towable was thrown less than 5 s ago; over 1 unit it
			// earns 150 × distance^1.4, so a 10-unit throw gives about 3767 base points.
			if (towable.thrownTime > 0 && Time.time - towable.thrownTime < 5) {
				var distance = Vector3.Distance(towable.transform.position, towable.thrownFrom);
				if (distance > 1) {
					ScoreEvent("capture", "bonusthrow", String.Format("{0:0.0}m Throw!", distance), (int)(150 * Mathf.Pow(distance, 1.4f)));
				}
				if (distance >= 50 && message.raptor) {
					EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(9));
				}
			} else if (message.raptor && !towable.IsOnChain()) {
				ScoreEvent("capture", "bonuspush", "Pushed In!", 5000);
			}
		}
	}

	public void RaptorFlying(MessageRaptorFlying message) {
		ShowText("Flying Raptor!");
	}

	public void RaptorFlyDone(MessageRaptorFlyDone message) {
		// Raptor airtime accumulates per level; at 30 s total the achievement call is made on
		// every later flight too.
		notes["Total Raptor Airtime"] = Convert.ToSingle(notes["Total Raptor Airtime"]) + message.airtime;
		if (Convert.ToSingle(notes["Total Raptor Airtime"]) >= 30) {
			EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(13));
		}
		// Airtimes up to 0.4 s score nothing; a negative base would make Mathf.Pow give NaN.
		ScoreEvent("stunt", "flyingraptor", String.Format("{0:0.0}s Flight!", message.airtime), (int)(1800 * Mathf.Pow(Mathf.Max(0, message.airtime - 0.4f), 1.7f)));
	}

	public void StuntRotation(MessageStuntRotation message) {
		String variant = null;
		float score = 100;
		String text = null;
		// Checks go from the largest rotation down, so only the highest tier applies, and turns of
		// 180 or less score nothing.
		if (message.rotationAbs > 720) {
			variant = "720";
			score = 20000;
			text = "Epic Roll!";
		} else if (message.rotationAbs > 360) {
			variant = "360";
			score = 7000;
			text = "Super Roll!";
		} else if (message.rotationAbs > 180) {
			variant = "180";
			score = 3000;
			text = "Barrel Roll!";
		} else {
			return;
		}
		ScoreEvent("stunt", variant, text, (int)score);
	}

	public void Stunt2Wheel(MessageStunt2Wheel message) {
		// Rejects slow runs whose distance is below five times the time: 2 s over 8 units gives 10
		// > 8 and is ignored.
		if (message.time * 5 > message.distance) {
			return;
		}
		// Runs longer than 1.4 s score 50 + 1100 × (time − 0.4)^1.8, so 2.4 s gives about 3880
		// base points.
		if (message.time > 1.4f) {
			notes["Total 2-Wheel Time"] = Convert.ToSingle(notes["Total 2-Wheel Time"]) + message.time;
			if (RecordTest("Longest 2-Wheel", message.time)) {
				ShowText("New longest 2-Wheel!");
			}
			ScoreEvent("stunt", "2wheel", String.Format("{0:0.0}s 2-Wheel!", message.time), (int)(50 + 1100 * Mathf.Pow(message.time - 0.4f, 1.8f)));
		}
		// The 10 s achievement check sits outside the scoring block but still after the speed
		// rejection.
		if (message.time >= 10) {
			EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(3));
		}
	}

	public void StuntJump(MessageStuntJump message) {
		// Jumps within 1.5 s of the last accepted one are dropped entirely, leaving lastJump and
		// lastJumpMessage unchanged.
		if (Time.time - lastJump < 1.5f) {
			return;
		}
		lastJump = Time.time;
		notes["Total Jeep Airtime"] = Convert.ToSingle(notes["Total Jeep Airtime"]) + message.airTime;
		if (Convert.ToSingle(notes["Total Jeep Airtime"]) >= 60) {
			EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(2));
		}
		// Only jumps over 32 units add distance and score, at 18 × (distance − 30)^1.42; a 40-unit
		// jump gives about 473 base points.
		if (message.distance > 32) {
			notes["Total Jump Distance"] = Convert.ToSingle(notes["Total Jump Distance"]) + message.distance;
			RecordTest("Longest Airtime", message.airTime);
			if (RecordTest("Farthest Jump", message.distance)) {
				ShowText("New long jump!");
			}
			ScoreEvent("stunt", "jump", String.Format("{0:0.0}m Jump!", message.distance), (int)(18 * Mathf.Pow(message.distance - 30, 1.42f)));
		}
		if (message.distance >= 150) {
			EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(1));
		}
		// Kept even for short jumps, so EnemyKilled can match a car kill against it.
		lastJumpMessage = message;
	}

	public void ChainConnect(MessageChainConnect message) {
		float score = 100;
		String text = null;
		String variant = null;
		var raptor = (RaptorController)message.connectedTo.GetComponent(typeof(RaptorController));
		if (raptor) {
			// A second raptor is recognised when the tow end already holds more than one connected
			// object.
			if (message.towEnd.connected.Count > 1) {
				score = 400;
				text = "Seconds Please!";
				variant = "second";
			} else {
				score = 200;
				text = "Raptor Pickup!";
				variant = "raptor";
			}
		} else {
			text = "Pickup!";
			variant = "other";
		}
		// "pickup" has no comboText entry, so ScoreEvent adds no pickup combo, though running
		// combos in other categories still raise its multiplier.
		ScoreEvent("pickup", variant, text, (int)score);
	}

	public void MessagePteranodonDeath(MessagePteranodonDeath message) {
		ScoreEvent("kill", "pteranodon", "Holy Pterosaur!", 75000);
		notes["Total Pteranodon Kills"] = Convert.ToInt32(notes["Total Pteranodon Kills"]) + 1;
		records["Total Pteranodon Kills"] = Convert.ToInt32(records["Total Pteranodon Kills"]) + 1;
	}

	public IEnumerator EnemyKilled(MessageRaptorDeath message) {
		// Deaths without a killer add neither points nor stats.
		if (message.killedBy) {
			notes["Total Raptor Kills"] = Convert.ToInt32(notes["Total Raptor Kills"]) + 1;
			records["Total Raptor Kills"] = Convert.ToInt32(records["Total Raptor Kills"]) + 1;
			if (RuntimeServices.EqualityOperator(notes["Total Raptor Kills"], 20)) {
				EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(10));
			}
			if (RuntimeServices.EqualityOperator(records["Total Raptor Kills"], 1000)) {
				EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(17));
			}
			var score = 500;
			string text = null;
			string variant = null;
			var towEnd = (TowEnd)message.killedBy.GetComponent(typeof(TowEnd));
			var towPiece = (TowPiece)message.killedBy.GetComponent(typeof(TowPiece));
			var raptorPiece = (RaptorPiece)message.killedBy.GetComponent(typeof(RaptorPiece));
			var yCar = (YCar)message.killedBy.GetComponent(typeof(YCar));
			if (yCar) {
				variant = "car";
				// Waits one frame, so the jumpkill test reads lastJump and lastJumpMessage after
				// anything recorded during that frame.
				yield return null;
				// Counts as a jumpkill only within 0.25 s of the last counted jump, and only if that
				// jump had airtime over 1 s; any other car kill is a roadkill.
				if (Time.time - lastJump < 0.25f && lastJumpMessage.airTime > 1) {
					// Jumpkill points are 40 × (distance + 70)^1.4; a 50-unit jump gives about
					// 32,560 base points.
					score = (int)(40 * Mathf.Pow(lastJumpMessage.distance + 70, 1.4f));
					text = String.Format("{0:0.0}m Jumpkill!", lastJumpMessage.distance);
					RecordTest("Farthest Jumpkill", lastJumpMessage.distance);
					if (lastJumpMessage.distance >= 50) {
						EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(15));
					}
				} else if (message.epic) {
					score = 2000;
					text = "Epic Roadkill!";
				} else {
					score = 1000;
					text = "Roadkill!";
				}
			} else if (towEnd) {
				if (towEnd.towChain) {
					if (towEnd.connected.Count > 0) {
						score = 4000;
						text = "Two for One!";
						variant = "twotow";
					} else {
						score = 9000;
						text = "Clean Hit!";
						variant = "clean";
					}
				} else if (towEnd.connected.Count > 0) {
					score = 12000;
					text = "Siamese Raptors!";
					variant = "joined";
				} else {
					var distance = 0f;
					// A resting tow end scores as a landmine and leaves distance at 0, which can
					// never beat a toss note seeded with 0.
					if (towEnd.rest) {
						score = 2000;
						text = "Landmined!";
						variant = "landmine";
					} else {
						distance = Vector3.Distance(towEnd.transform.position, towEnd.firedFrom);
						text = String.Format("{0:0.0}m Toss!", distance);
						variant = "toss";
						// Toss points are 70 × distance^1.35; the cap of 500000 is reached near
						// 715 units.
						score = (int)(70 * Mathf.Pow(distance, 1.35f));
						if (distance >= 100) {
							EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(14));
						}
						if (score > 500000) {
							score = 500000;
							text = "Maxmimum Toss!";
						}
					}
					if (RecordTest("Farthest Toss", distance)) {
						ShowText("New farthest\ntoss!");
					}
				}
			} else if (towPiece) {
				score = 3000;
				text = "Clothesline!";
				variant = "clothesline";
			} else if (raptorPiece) {
				score = 7000;
				text = "Raptor on Raptor!";
				variant = "raptor";
			} else {
				score = 500;
				text = "Killed!";
				variant = "unknown";
			}
			var comingFrom = (TowableChild)message.killedBy.GetComponent(typeof(TowableChild));
			// The throw bonus adds 200 points per unit of throw distance beyond 5, counted in
			// full: a 12-unit throw adds 2400 to whichever score was chosen above, and ScoreEvent
			// caps the sum again.
			if (comingFrom && comingFrom.towable.thrownTime > 0 && Time.time - comingFrom.towable.thrownTime < 5) {
				var distance = Vector3.Distance(comingFrom.towable.thrownFrom, comingFrom.towable.transform.position);
				if (distance > 5) {
					score += (int)(distance * 200);
					ShowText("Throw Bonus!");
				}
			}
			ScoreEvent("kill", variant, text, score);
			yield return null;
		}
	}

	public bool RecordTest(String variable, float value) {
		// Outside active play nothing is recorded and the result is false.
		if (!GameLevel.instance.gamePlaying) {
			return false;
		}
		if (value > Convert.ToSingle(notes[variable])) {
			// Level bests go to notes and to the Protected "notes-" key that SaveLeaderboards
			// reads.
			Protected.instance.SetFloat("notes-" + variable, value);
			notes[variable] = value;
		}
		// Returns true only when the value beats the lifetime record, which is then replaced.
		if (value > Convert.ToSingle(records[variable])) {
			records[variable] = value;
			return true;
		} else {
			return false;
		}
	}

	public void ShowText(String text) {
		if (!GameLevel.instance.gamePlaying) {
			return;
		}
		SliderManager.instance.NewSliderEvent(new SliderData(new GUIContent(text), false, null));
	}

	public void ScoreEvent(String type, String variant, String text, int score) {
		if (!GameLevel.instance.gamePlaying) {
			return;
		}
		// Raw points get a flat 1.5 factor before combos apply.
		score = (int)(score * 1.5f);
		String typeVariant = type + "-" + variant;
		var rEvent = (DataRaptorScoreEvent)events[typeVariant];
		// The first event of each type-variant creates its entry, with only type set here.
		if (rEvent == null) {
			events[typeVariant] = rEvent = new DataRaptorScoreEvent();
			rEvent.type = type;
		}
		// A null timer means the type is not a combo category, so the combo increment and the
		// message are skipped.
		if (comboTime[type] != null) {
			// The timer gain shrinks as the count passes 4: counts 0–4 add the full 3 s, a count
			// of 9 adds 1.5 s, and 14 or more adds nothing.
			var amt = comboIncrease * (1 - Mathf.Clamp01((Convert.ToSingle(comboValue[type]) - 4) / 10));
			comboTime[type] = Convert.ToSingle(comboTime[type]) + amt;
			comboValue[type] = Convert.ToInt32(comboValue[type]) + 1;
			var othersRunning = new UnityScript.Lang.Array();
			foreach(string key in comboTime.Keys) {
				if (key != type && Convert.ToInt32(comboValue[key]) > 0) {
					othersRunning.Add(key);
				}
			}
			// Other running combos also gain 35% of that time; the total may exceed comboMaxTime
			// until the next Update clamps it.
			foreach(string s in othersRunning) {
				comboTime[s] = Convert.ToSingle(comboTime[s]) + amt * 0.35f;
			}
			OldMessage.instance.Send("score", "MessageScoreCombo", new MessageScoreCombo(type, Convert.ToInt32(comboValue[type])));
		}
		var multiplier = 1f;
		// Example: a kill event with kill count now 3 and stunt count 2 gives 1 + 2 × 0.75 + 2 ×
		// 0.25 = 3.
		foreach(string key in comboValue.Keys) {
			if (Convert.ToInt32(comboValue[key]) > 0) {
				if (key == type) {
					multiplier += (Convert.ToInt32(comboValue[key]) - 1) * comboMagnifierSame;
				} else {
					multiplier += Convert.ToInt32(comboValue[key]) * comboMagnifierDifferent;
				}
			}
		}
		if (type == "stunt" && RuntimeServices.EqualityOperator(comboValue[type], 10)) {
			EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(6));
		}
		if (type == "kill" && RuntimeServices.EqualityOperator(comboValue[type], 5)) {
			EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(7));
		}
		// The power softens large multipliers: 3 becomes about 2.16, so 1000 raw points become
		// 1500 and then 3237.
		multiplier = Mathf.Pow(multiplier, 0.7f);
		score = (int)(score * multiplier);
		// Integer division truncates to a multiple of 50, so 3237 becomes 3200; the 500000 cap
		// applies after rounding.
		score /= 50;
		score *= 50;
		if (score > 500000) {
			score = 500000;
		}
		// Comparing the score before and after the addition finds the moment the level first
		// crosses one million points.
		var lastLevel = scoreLevel;
		AddScore(score);
		if (lastLevel < 1000000 && scoreLevel >= 1000000 && RuntimeServices.EqualityOperator(records["High Scoring Games"], 5)) {
			EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(5));
		}
		if (scoreLevel >= 1000000) {
			EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(4));
		}
		// Per-level category totals, read by CalculateBonuses and SaveLeaderboards, grow alongside
		// the per-variant totals.
		if (scoreByCategory[type] == null) {
			scoreByCategory[type] = 0;
		}
		scoreByCategory[type] = Convert.ToInt32(scoreByCategory[type]) + score;
		if (scoreByCategoryType[typeVariant] == null) {
			scoreByCategoryType[typeVariant] = 0;
		}
		scoreByCategoryType[typeVariant] = Convert.ToInt32(scoreByCategoryType[typeVariant]) + score;
		if (scoreByCategoryType.Keys.Count >= 10) {
			EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(16));
		}
		// The on-screen text shows the final rounded and capped points, not the raw value.
		text = String.Format("{0}\n{1:#,0} points!", text, score);
		ShowText(text);
		// Each log entry stores the player car's position and the time since the level started.
		var scoreEvent = new DataScoreLog();
		scoreEvent.position = GameLevel.instance.playerCar.transformC.position;
		scoreEvent.points = score;
		scoreEvent.time = Time.time - GameLevel.instance.timeStart;
		scoreEvent.type = type;
		scoreEvent.variant = variant;
		scoreLog.Add(scoreEvent);
	}
}

/*
 * Drives a loaded round through the Play and Host helpers and asserts on the score, record,
 * camera, message, activation and value-storage singletons. Most probes reset the level's score
 * list with NewLevel, or note its count first, so that Last or the count shows only what the probe
 * just added. Local functions wrap one call into a string or a count, so each case of a rule is
 * checked in a single line. Expected points are recomputed as raw value times a combo multiplier,
 * truncated to int and rounded down to a multiple of 50.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths the jobs rest on, related cases together, through the
/// level's own objects.
/// </summary>
public class RuleTests : GameTest {
	/// <summary>
	/// Multiplier at a combo count of 1: 0.75^0.7 ≈ 0.8176, so 1000 raw gives (int)817.6 = 817,
	/// then 817 / 50 * 50 = 800, which MendedSlips also expects.
	/// </summary>
	static readonly float first = Mathf.Pow(0.75f, 0.7f);

	/// <summary>
	/// Newest event of the level; an empty list makes the index -1 and throws, so callers check the
	/// count first wherever nothing may have scored.
	/// </summary>
	static DataScoreEvent Last () {
		ArrayList events = ScoreKeeper.instance.scoresLevel.scoreEvents;
		return (DataScoreEvent)events[events.Count - 1];
	}

	[Fact]
	public void ComboRules () {
		Play.Round();
		ScoreKeeper keeper = ScoreKeeper.instance;
		ScoreCombo stunt = (ScoreCombo)keeper.GetCombo("stunt"), kill = (ScoreCombo)keeper.GetCombo("kill");
		keeper.ScoreEvent("stunt", "180", 3000);
		Assert.Equal(2, stunt.currentTime, 3);
		keeper.ScoreEvent("kill", "car", 1000);
		// The kill's time gain of 2 reaches the running stunt combo at a quarter.
		Assert.Equal(2.5f, stunt.currentTime, 3);
		// With a kill running, a stunt is magnified by its own count and the kill's.
		Assert.Equal((int)(3000 * Mathf.Pow(0.75f * 2 + 0.25f, 0.7f)) / 50 * 50, keeper.ScoreEvent("stunt", "180", 3000).points);
		// Two stunts are already scored, so events 3 to 7 bring the stunt count to 7 for the next
		// check.
		for (int i = 3; i <= 7; i++) keeper.ScoreEvent("stunt", "180", 100);
		// At combo 7 the gain has degraded to half, and at 10 to nothing.
		Assert.Equal(1, stunt.GetTimeIncrease(), 3);
		// Setting the count directly reaches 10 without scoring; then AddTime(5) leaves
		// currentTime at 8.
		stunt.currentCombo = 10;
		Assert.Equal(0, stunt.GetTimeIncrease(), 3);
		stunt.currentTime = 8;
		stunt.AddTime(5);
		Assert.Equal(8, stunt.currentTime);

		// Bonus("pity", 149) gives 100 points, and a type with no combo scores with combo 0.
		Assert.Equal(100, keeper.Bonus("pity", 149).points);
		Assert.Equal(0, keeper.ScoreEvent("nonsense", "x", 49).combo);
		Assert.Equal("A for Effort", keeper.GetDescription("bonus", "pity"));
		Assert.Equal("It's a pity grade", keeper.GetExtraText("bonus", "pity"));
		// With no entry of its own, "nonsense" describes itself as "Nonsense".
		Assert.Equal("Nonsense", keeper.GetDescription("nonsense"));
		Assert.Null(keeper.Bonus("no-such-bonus"));
		Assert.Equal(15000, keeper.Bonus("killer").points);

		// The kill combo runs out first: the manager hears of it and the combo starts over.
		Assert.True(Play.Until(() => kill.currentCombo == 0, 5));
		// The finished kill combo has emptied its events, while the stunt combo still has a count.
		Assert.Empty(kill.events);
		Assert.True(stunt.currentCombo > 0);
	}

	[Fact]
	public void KillVariantsAndThrowBonus () {
		Play.Round();
		Host.Run(1.5f);
		RaptorController raptor = Play.Raptor();
		ScoreManager manager = ScoreManager.use;
		// Bare body with a Rigidbody and at most one extra component, so the kill variant depends
		// only on that component.
		Rigidbody Killer (Type part) {
			GameObject go = new GameObject("Killer");
			go.AddComponent<Rigidbody>();
			if (part != null) go.AddComponent(part);
			return go.rigidbody;
		}
		// Clears the level, starts EnemyKilled and steps one frame, then returns "variant points",
		// or null if nothing scored.
		string Kill (Rigidbody killer, float impact) {
			ScoreKeeper.instance.NewLevel();
			manager.StartCoroutine(manager.EnemyKilled(new MessageRaptorDeath(raptor, null, killer, impact)));
			Host.Step();
			return ScoreKeeper.instance.scoresLevel.scoreEvents.Count == 0 ? null : Last().variant + " " + Last().points;
		}
		// Expected points at combo 1, for example 2000 × 0.8176 = 1635.2, giving 1635 and then
		// 1600.
		int Points (int raw) { return (int)(raw * first) / 50 * 50; }

		// A null killer scores nothing and adds no kill to the total.
		Assert.Null(Kill(null, 20));
		Assert.Equal(0, RecordKeeper.instance.GetValue("Total Raptor Kills"));
		// The same car killer gives 1000 raw at impact 3 and 2000 raw at impact 20.
		Assert.Equal("car " + Points(1000), Kill(GameLevel.instance.playerCar.rigidbody, 3));
		Assert.Equal("car " + Points(2000), Kill(GameLevel.instance.playerCar.rigidbody, 20));
		Assert.Equal("raptor " + Points(7000), Kill(Killer(typeof(RaptorPiece)), 10));
		Assert.Equal("unknown " + Points(500), Kill(Killer(null), 10));

		TowEnd end = Play.Fire();
		// A link of the fired tow scores clothesline; the end itself scores clean.
		Assert.Equal("clothesline " + Points(3000), Kill(Play.All<TowPiece>()[0].rigidbody, 10));
		Assert.Equal("clean " + Points(9000), Kill(end.rigidbody, 10));
		// A hooked raptor killed by a link hangs on the end no more.
		RaptorController hooked = Play.All<RaptorController>().First(r => r.init && r != raptor);
		Play.Hook(end, hooked.gameObject, (Towable)hooked.GetComponent(typeof(Towable)));
		Host.Collide(Play.All<TowPiece>()[0].gameObject, hooked.gameObject, 20);
		Host.Run(0.1f);
		// After the hooked raptor is hit by a link, the end still scores clean, not twotow.
		Assert.Equal("clean " + Points(9000), Kill(end.rigidbody, 10));
		GameObject crate = Host.Find("Crate");
		Towable towable = (Towable)crate.GetComponent(typeof(Towable));
		// Never thrown: no bonus, however far it is from where a throw would have started.
		towable.thrownFrom = crate.transform.position + new Vector3(0, 0, 12);
		Assert.Equal("unknown " + Points(500), Kill(crate.rigidbody, 10));
		Play.Hook(end, crate, towable);
		// With the crate hooked, the end scores twotow instead of clean.
		Assert.Equal("twotow " + Points(4000), Kill(end.rigidbody, 10));
		Host.PressKey("space");
		Host.Step();
		// The end fired from 20 m away gives 70 × 20^1.35 ≈ 3994 raw, which is 3250 after Points,
		// and the game-scope toss record stores 20.
		end.firedFrom = end.transform.position - new Vector3(20, 0, 0);
		Assert.Equal("toss " + Points((int)(70 * Mathf.Pow(20, 1.35f))), Kill(end.rigidbody, 10));
		Assert.Equal(20, RecordKeeper.instance.GetValue("Farthest Toss", EnumRecordScope.Game), 3);
		// At 1000 m the formula would give about 785,000, but the raw value is held at 500000.
		end.firedFrom = end.transform.position - new Vector3(1000, 0, 0);
		Assert.Equal("toss " + Points(500000), Kill(end.rigidbody, 10));

		// The crate, thrown by the break less than 5 s ago from more than 5 m away, adds 200 a metre.
		towable.thrownFrom = crate.transform.position + new Vector3(0, 0, 12);
		// 12 m × 200 = 2400 is added to the crate's 500.
		Assert.Equal("unknown " + Points(500 + 2400), Kill(crate.rigidbody, 10));
		Assert.True(Play.Shows("Throw Bonus!", 40));
		// At 4 m the distance is not over 5 m, so no throw bonus.
		towable.thrownFrom = crate.transform.position + new Vector3(0, 0, 4);
		Assert.Equal("unknown " + Points(500), Kill(crate.rigidbody, 10));

		// Only once the end is at rest does its kill score as landmine, or as joined with a crate
		// hooked.
		Assert.True(Play.Until(() => end.rest, 5));
		Assert.Equal("landmine " + Points(2000), Kill(end.rigidbody, 10));
		Play.Hook(end, crate, towable);
		Assert.Equal("joined " + Points(12000), Kill(end.rigidbody, 10));
		Assert.Equal(16, RecordKeeper.instance.GetValue("Total Raptor Kills"));
	}

	[Fact]
	public void CaptureKindsAndBonuses () {
		Play.Round();
		Host.Run(0.5f);
		ScoreManager manager = ScoreManager.use;
		Catcher catcher = (Catcher)Host.Find("Catcher").GetComponent(typeof(Catcher));
		Catchable crate = (Catchable)Host.Find("Crate").GetComponent(typeof(Catchable));
		// Joins the variants of every event that a single catcher message adds after the level is
		// cleared.
		string Capture (Catchable caught) {
			ScoreKeeper.instance.NewLevel();
			manager.MessageCatcher(new MessageCatcher(caught, catcher));
			return string.Join(" ", ScoreKeeper.instance.scoresLevel.scoreEvents.Cast<DataScoreEvent>().Select(e => e.variant));
		}
		Assert.Equal("other", Capture(crate));
		Towable towable = (Towable)crate.GetComponent(typeof(Towable));
		Play.Hook(Play.Fire(), crate.gameObject, towable);
		Host.PressKey("space");
		Host.Step();
		towable.thrownFrom = crate.transform.position + new Vector3(10, 0, 0);
		Assert.Equal("other bonusthrow", Capture(crate));
		// At combo 2, 150 × 10^1.4 ≈ 3768 times 1.5^0.7 ≈ 1.328 gives about 5004, which rounds
		// down to 5000.
		Assert.Equal((int)(150 * Mathf.Pow(10, 1.4f) * Mathf.Pow(0.75f * 2, 0.7f)) / 50 * 50, Last().points);
		// Half a metre is too short for a throw bonus.
		towable.thrownFrom = crate.transform.position + new Vector3(0.5f, 0, 0);
		Assert.Equal("other", Capture(crate));

		RaptorController raptor = Play.Raptor();
		raptor.Killed(GameLevel.instance.playerCar.rigidbody, 10);
		Host.Run(0.2f);
		RaptorRagdoll ragdoll = Play.All<RaptorRagdoll>().Single();
		Catchable piece = (Catchable)ragdoll.pieces[0].GetComponent(typeof(Catchable));
		// A loose ragdoll piece adds bonuspush; once the ragdoll is hooked, the piece scores
		// raptor alone.
		Assert.Equal("raptor bonuspush", Capture(piece));
		Play.Hook(Play.Fire(), piece.gameObject, (Towable)ragdoll.GetComponent(typeof(Towable)));
		Assert.Equal("raptor", Capture(piece));
		Assert.Equal(2, RecordKeeper.instance.GetValue("Total Raptors Caught"));
	}

	[Fact]
	public void StuntThresholdsAndTwoWheelFilter () {
		YCar jeep = Play.Round();
		ScoreManager manager = ScoreManager.use;
		// Returns the variant of the newest event, or null if the rotation added none.
		string Rotation (float degrees) {
			int before = ScoreKeeper.instance.scoresLevel.scoreEvents.Count;
			manager.StuntRotation(new MessageStuntRotation(degrees));
			return ScoreKeeper.instance.scoresLevel.scoreEvents.Count == before ? null : Last().variant;
		}
		// Exactly 180 scores nothing; magnitudes above 180, 360 and 720 map to the next lower
		// named turn, negative angles included.
		Assert.Null(Rotation(180));
		Assert.Equal("180", Rotation(-181));
		Assert.Equal("180", Rotation(360));
		Assert.Equal("360", Rotation(361));
		Assert.Equal("360", Rotation(720));
		Assert.Equal("720", Rotation(721));

		int events = ScoreKeeper.instance.scoresLevel.scoreEvents.Count;
		// Speed 14.9 and first value 1.4 are both turned down; first value 3 at speed 15 scores,
		// and that 3 becomes the longest 2-wheel record.
		manager.Stunt2Wheel(new MessageStunt2Wheel(3, false, 14.9f));
		manager.Stunt2Wheel(new MessageStunt2Wheel(1.4f, false, 20));
		Assert.Equal(events, ScoreKeeper.instance.scoresLevel.scoreEvents.Count);
		manager.Stunt2Wheel(new MessageStunt2Wheel(3, false, 15));
		Assert.Equal("2wheel", Last().variant);
		Assert.Equal(3, RecordKeeper.instance.GetValue("Longest 2-Wheel"));

		Host.Run(1.6f);
		// A 32 jump, and a 40 sent right after it, add nothing; the same 40 after another 1.6 s
		// scores.
		manager.StuntJump(new MessageStuntJump(1, 32, false, false));
		Assert.Equal(events + 1, ScoreKeeper.instance.scoresLevel.scoreEvents.Count);
		manager.StuntJump(new MessageStuntJump(1, 40, false, false));
		Assert.Equal(events + 1, ScoreKeeper.instance.scoresLevel.scoreEvents.Count);
		Host.Run(1.6f);
		manager.StuntJump(new MessageStuntJump(1, 40, false, false));
		Assert.Equal("jump", Last().variant);
		Assert.Equal(2, RecordKeeper.instance.GetValue("Total Jeep Airtime"));

		// The car event manager sees a 2-wheel run: the left wheels on the ground, the right ones
		// in the air, moving on.
		jeep.rigidbody.isKinematic = true;
		Vector3 place = jeep.transform.position;
		for (int i = 0; i < 70; i++) {
			place.z += 0.4f;
			// A 40° roll with 0.4 m of lift keeps the left wheels grounded and the right ones in
			// the air, as checked below.
			jeep.transform.rotation = Quaternion.Euler(0, 0, 40);
			jeep.transform.position = place + new Vector3(0, 0.4f, 0);
			Host.Step();
		}
		Assert.True(jeep.scriptWheelFL.isGrounded() && !jeep.scriptWheelFR.isGrounded());
		jeep.transform.rotation = Quaternion.identity;
		jeep.transform.position = place;
		// Levelling the jeep ends the run, and the 2-wheel event must follow within 2 s.
		Assert.True(Play.Until(() => Last().variant == "2wheel", 2));

		// A 40 m flight, then a one-frame hop: the hop carries no distance over from the flight, so
		// no second jump scores.
		for (int i = 0; i < 20; i++) {
			// 20 steps of 2 m at 5 m height make the 40 m flight.
			place.z += 2;
			jeep.transform.position = place + new Vector3(0, 5, 0);
			Host.Step();
		}
		jeep.transform.position = place;
		Assert.True(Play.Until(() => Last().variant == "jump", 2));
		events = ScoreKeeper.instance.scoresLevel.scoreEvents.Count;
		// A pause of 1.6 s, then a one-frame hop; 0.5 s later the count must be unchanged.
		Host.Run(1.6f);
		jeep.transform.position = place + new Vector3(0, 5, 0);
		Host.Step();
		jeep.transform.position = place;
		Host.Run(0.5f);
		Assert.Equal(events, ScoreKeeper.instance.scoresLevel.scoreEvents.Count);
	}

	[Fact]
	public void ScoreCheck () {
		Play.Round();
		DataScores level = ScoreKeeper.instance.scoresLevel;
		ScoreKeeper.instance.ScoreEvent("stunt", "180", 3000);
		ScoreKeeper.instance.ScoreEvent("kill", "car", 1000);
		// GetTotalSafe returns the total only while it agrees with the events; a total off by 50,
		// or a removed event, makes it return 0.
		Assert.True(level.CheckTotals());
		Assert.Equal(level.total, level.GetTotalSafe());
		level.total += 50;
		Assert.Equal(0, level.GetTotalSafe());
		level.total -= 50;
		level.scoreEvents.RemoveAt(0);
		Assert.Equal(0, level.GetTotalSafe());
	}

	[Fact]
	public void RecordScopesAndErrors () {
		Play.Load();
		RecordKeeper records = RecordKeeper.instance;
		// A lower-is-better time record registered in lookup by hand, so Save treats it like a
		// built-in record.
		DataRecord lap = new DataRecord { name = "Fastest Lap", type = EnumRecordType.Time, lowIsBetter = true };
		records.lookup[lap.name] = lap;
		// An empty slot takes the first time.
		Assert.Equal(3, records.Save(lap.name, 5));
		Assert.Equal(new float[] { 5, 5, 5 }, lap.values);
		lap.values = new float[] { 10, 8, 6 };
		// Save returns how many scopes improved: 7 beats 10 and 8 but not 6, which gives 2 and {7,
		// 7, 6}.
		Assert.Equal(2, records.Save(lap.name, 7));
		Assert.Equal(new float[] { 7, 7, 6 }, lap.values);
		Assert.Equal(3, records.Save(lap.name, 1));
		Assert.Equal(3, records.Save("Farthest Jump", 40));
		records.Get("Farthest Jump").values = new float[] { 0, 50, 60 };
		// 45 beats only the 0; then 55 beats the stored 45 and the 50 but not 60, giving 2.
		Assert.Equal(1, records.Save("Farthest Jump", 45));
		Assert.Equal(2, records.Save("Farthest Jump", 55));

		// For an unknown name GetValue gives 0, AddTo and Get give null, and Save gives 0.
		Assert.Equal(0, records.GetValue("No Such Record"));
		Assert.Null(records.AddTo("No Such Record"));
		Assert.Equal(0, records.Save("No Such Record", 3));
		Assert.Null(records.Get("No Such Record"));
		// Scope 3 is out of range: SetValue leaves the values as they were and GetValue returns 0;
		// scope 5 in AddToValue returns 0.
		lap.SetValue((EnumRecordScope)3, 99);
		Assert.Equal(new float[] { 1, 1, 1 }, lap.values);
		Assert.Equal(0, lap.GetValue((EnumRecordScope)3));
		Assert.Equal(0, lap.AddToValue((EnumRecordScope)5, 2));
		Assert.Equal(3, lap.AddToValue(EnumRecordScope.Game, 2));
	}

	[Fact]
	public void RecordAndDisplayFormats () {
		DataRecord record = new DataRecord();
		record.values = new float[] { 12345.6f, 75.5f, 0.256f };
		// Values are read in scope order Level, Game, Global; the default type rounds to a whole
		// number with thousands separators.
		Assert.Equal("12,346", record.GetString(EnumRecordScope.Level));
		record.type = EnumRecordType.Float;
		Assert.Equal("0.26", record.GetString(EnumRecordScope.Global));
		record.type = EnumRecordType.Time;
		// Time is shown as minutes:seconds with two decimals: 75.5 gives 1:15.50.
		Assert.Equal("1:15.50", record.GetString(EnumRecordScope.Game));
		record.type = EnumRecordType.Distance;
		Assert.Equal("75.50m", record.GetString(EnumRecordScope.Game));

		Assert.Equal("1,234,567", new ScoreDisplay(1234567, "a").score);
		Assert.Equal("$1,235", new ScoreDisplay(1234.5f, "a", "", ScoreDisplayFormat.Money).score);
		Assert.Equal("1:15.50", new ScoreDisplay(75.5f, "a", "", ScoreDisplayFormat.Time).score);
		// Percent multiplies by 100 and keeps two decimals: 0.256 gives 25.60%.
		Assert.Equal("25.60%", new ScoreDisplay(0.256f, "a", "", ScoreDisplayFormat.Percent).score);
		ScoreDisplayList list = new ScoreDisplayList();
		list.Add(new ScoreDisplay(5, "b"));
		list.Add(new ScoreDisplay(20, "c"));
		list.Add(new ScoreDisplay(5.5f, "a"));
		Assert.Equal(30.5f, list.total);
		// SortByValue orders high to low, SortByName A to Z, and SortByValue(true) low to high,
		// which puts c last.
		list.SortByValue();
		Assert.Equal(new[] { "c", "a", "b" }, list.displays.Select(d => d.name));
		list.SortByName();
		Assert.Equal(new[] { "a", "b", "c" }, list.displays.Select(d => d.name));
		list.SortByValue(true);
		Assert.Equal("c", list.displays[2].name);
		// Compare returns the second value minus the first: 25 - 5 = 20.
		Assert.Equal(20, new SortDataScore().Compare(new DataScoreDisplay(5, "", ""), new DataScoreDisplay(25, "", "")));
	}

	[Fact]
	public void CameraPriorityAndEntryStates () {
		YCar jeep = Play.Round();
		CameraManager cameras = CameraManager.instance;
		Camera main = Camera.main;
		MoveTo moveTo = (MoveTo)main.GetComponent(typeof(MoveTo));
		SmoothFollow follow = (SmoothFollow)main.GetComponent(typeof(SmoothFollow));
		Transform other = Host.Find("Crate").transform;
		// An event with first value 1 leaves the follow camera on the jeep.
		cameras.StartCameraEvent("Low", new CameraData(1, other, null, false, 0, -1));
		Assert.Same(jeep.transform, follow.target);
		// An event with first value 4 switches to MoveTo, with a destination at least 2 above the
		// terrain under it.
		cameras.StartCameraEvent("Side", new CameraData(4, jeep.transform, null, false, 2, 5));
		Assert.True(moveTo.enabled && !follow.enabled);
		Vector3 dest = moveTo.dest;
		Assert.True(dest.y >= Terrain.activeTerrain.SampleHeight(dest) + 2 - 0.001f);
		// A second event with the same first value 4 does not move the destination.
		cameras.StartCameraEvent("Side Again", new CameraData(4, other, null, false, 2, 6));
		Assert.Equal(dest, moveTo.dest);
		cameras.StartCameraEvent("Side", new CameraData(0, other, null, false, 0, 9));
		Assert.True(moveTo.enabled);
		cameras.EndCameraEvent("Side Again");
		// Once both events have ended, the follow camera is back on the jeep and MoveTo is off.
		cameras.EndCameraEvent("Side");
		Assert.True(follow.enabled && !moveTo.enabled);
		Assert.Same(jeep.transform, follow.target);
		// After GameOver, a new event does not turn on MoveTo.
		cameras.GameOver();
		cameras.StartCameraEvent("After", new CameraData(4, jeep.transform, null, false, 1, 50));
		Assert.False(moveTo.enabled);
	}

	[Fact]
	public void MessageTruthTestAndListeners () {
		Play.Round();
		OldMessage.instance.Listen("test", ScoreManager.use.gameObject);
		// A second Listen call for the same object adds no second listener.
		OldMessage.instance.Listen("test", ScoreManager.use.gameObject);
		Assert.Single((ArrayList)OldMessage.instance.listeners["test"]);
		// Null, empty, zero, false and GameObject arguments, one of them destroyed, must put no
		// "Gone" text on screen.
		foreach (object nothing in new object[] { null, "", 0, 0f, false, new GameObject("Gone") })
			OldMessage.instance.Send("test", "ShowText", nothing);
		GameObject gone = new GameObject("Gone");
		UnityEngine.Object.DestroyImmediate(gone);
		OldMessage.instance.Send("test", "ShowText", gone);
		Host.Run(0.1f);
		Assert.DoesNotContain("Gone", Host.ScreenText);
		OldMessage.instance.Send("test", "ShowText", "Said");
		Assert.True(Play.Shows("Said", 1));
		// After StopListen the same message shows nothing for 3 s.
		OldMessage.instance.StopListen("test", ScoreManager.use.gameObject);
		OldMessage.instance.Send("test", "ShowText", "Unheard");
		Assert.False(Play.Shows("Unheard", 3));
	}

	[Fact]
	public void ActiveManagerThresholds () {
		YCar jeep = Play.Round();
		// Exactly one ProximityEnabler must be among the tracked behaviours.
		MonoBehaviour[] tracked = (MonoBehaviour[])ActiveManager.instance.track.ToBuiltin(typeof(MonoBehaviour));
		ProximityEnabler waterfall = tracked.OfType<ProximityEnabler>().Single();
		// Places the jeep beside the enabler, then runs 1.5 s so it can react.
		void Stand (float distance) {
			jeep.transform.position = waterfall.transform.position + new Vector3(distance, 1, 0);
			Host.Run(1.5f);
		}
		Stand(100);
		Assert.True(waterfall.enabled);
		Stand(229);
		Assert.True(waterfall.enabled);
		// It turns off between 229 and 231 m, but turns on again only between 215 and 209 m.
		Stand(231);
		Assert.False(waterfall.enabled);
		Stand(215);
		Assert.False(waterfall.enabled);
		Stand(209);
		Assert.True(waterfall.enabled);
	}

	[Fact]
	public void ProtectedRoundTripAndOverflow () {
		Play.Load();
		Protected values = Protected.instance;
		// Non-ASCII text survives a round trip, the same input gives the same output, and empty
		// stays empty.
		Assert.Equal("12.5 ünïcode", Protected.Decrypt(Protected.Encrypt("12.5 ünïcode")));
		Assert.Equal(Protected.Encrypt("7"), Protected.Encrypt("7"));
		Assert.Equal("", Protected.Encrypt(""));
		// Malformed input makes Decrypt throw ArgumentException.
		Assert.Throws<ArgumentException>(() => Protected.Decrypt("AAAA"));
		values.SetInt("big", int.MaxValue - 1);
		// The overflow throws and leaves the stored value unchanged.
		Assert.Throws<OverflowException>(() => values.AddToInt("big", 2));
		Assert.Equal(int.MaxValue - 1, values.GetInt("big"));
		// Adding to an unset key returns just the amount added.
		Assert.Equal(0.1f, values.AddToFloat("fresh", 0.1f));
	}

	[Fact]
	public void MendedSlips () {
		Play.Round();
		ScoreManager manager = ScoreManager.use;
		DataScoreEvent scored = manager.ScoreEvent("stunt", "test", "Test", 1000);
		Assert.Same(Last(), scored);
		// ScoreManager.ScoreEvent returns the event it stored, scored at combo 1: 1000 gives 800.
		Assert.Equal(800, scored.points);

		ScoreKeeper.instance.NewLevel();
		for (int i = 0; i < 2; i++) manager.MessageCatcher(new MessageCatcher((Catchable)Host.Find("Crate").GetComponent(typeof(Catchable)), null));
		// Two plain captures, then a third with objectScore raised to 40000, earn Pro Exporter; a
		// level with only an 80000 kill earns no Exporter bonus.
		Host.Find("Crate").GetComponent<Catchable>().objectScore = 40000;
		manager.MessageCatcher(new MessageCatcher((Catchable)Host.Find("Crate").GetComponent(typeof(Catchable)), null));
		manager.CalculateBonuses();
		Assert.NotNull(ScoreKeeper.instance.scoresLevel.GetVariantsDisplay("bonus", 0).displays.SingleOrDefault(d => d.name == "Pro Exporter"));
		ScoreKeeper.instance.NewLevel();
		ScoreKeeper.instance.ScoreEvent("kill", "car", 80000);
		manager.CalculateBonuses();
		Assert.DoesNotContain(ScoreKeeper.instance.scoresLevel.GetVariantsDisplay("bonus", 0).displays, d => d.name.Contains("Exporter"));

		GlobalScore score = GlobalScore.instance;
		score.NewGame();
		// Stunts scored in two levels; the leaderboard form carries the current level score as
		// _score and the same value as _score_stunt.
		score.StuntRotation(new MessageStuntRotation(200));
		score.NewLevel();
		score.StuntRotation(new MessageStuntRotation(400));
		EvvivanForm form = Evvivan.GetForm();
		score.SaveLeaderboards(form);
		Assert.Equal(score.scoreLevel.ToString(), form.fields["_score"]);
		Assert.Equal(form.fields["_score"], form.fields["_score_stunt"]);
	}
}

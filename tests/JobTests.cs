/*
 * Plays the level job by job, with one xUnit fact each. Each test loads the level or starts a
 * round through the Play helpers, then drives it with the Host's frames, axes, keys, clicks and
 * contacts. It then asserts on what the scripts leave behind: screen text, playing sounds,
 * records, camera settings and object state. Time moves only through Host.Step and Host.Run, so
 * with the default FrameTime every wait is counted in frames of 1/30 s, scaled by Time.timeScale.
 * Several tests write or read profile.txt in the working directory.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of JOBS.md, each through the level as the game starts it.
/// </summary>
public class JobTests : GameTest {
	[Fact]
	public void Job01_TitleScreen () {
		Play.Load();
		// The title fades in.
		Assert.True(GUI.color.a < 0.5f);
		// Each line of the tips file next to the test binary counts as one tip. The assertion
		// below passes when any one of them is drawn on its own line right under the tip heading.
		string[] tips = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Data", "IntroTips.txt")).Split('\n');
		Assert.Contains("GOAL:", Host.ScreenText);
		Assert.Contains(tips, tip => Host.ScreenText.Contains("SUPER-HELPFUL TIP:\n" + tip + "\n"));
		// Click sets the button text and runs one frame, giving true only when a button with that
		// text was drawn in that frame and took the click. The extra Step then draws the screen
		// the click opened.
		Assert.True(Host.Click("How to Play"));
		Host.Step();
		Assert.Contains("[OK, Let's Play!]", Host.ScreenText);
		Assert.False(GameLevel.instance.gamePlaying);
		Assert.True(Host.Click("OK, Let's Play!"));
		Assert.True(GameLevel.instance.gamePlaying);

		// A second load that skips the intro goes straight to play, so no Play! button is drawn.
		Play.Load(skipIntro: true);
		Assert.True(GameLevel.instance.gamePlaying);
		Assert.DoesNotContain("[Play!]", Host.ScreenText);
	}

	[Fact]
	public void Job02_StartARound () {
		Play.Load();
		GameObject introCamera = GameLevel.instance.introCamera;
		// Before the round the intro camera rides on the pteranodon: its parent is Camera
		// Position, and that object's parent carries the PteranodonController.
		Assert.Equal("Camera Position", introCamera.transform.parent.name);
		Assert.IsType<PteranodonController>(introCamera.transform.parent.parent.GetComponent(typeof(PteranodonController)));
		Assert.Null(Host.Find("Rock Wall").renderer);

		YCar jeep = Play.Round();
		Assert.False(GameLevel.instance.introCamera.active);
		Assert.True(GameLevel.instance.camera3D.active);
		// timeEnd minus timeStart gives the round length, 300 s, checked to three decimals.
		Assert.Equal(300, GameLevel.instance.timeEnd - GameLevel.instance.timeStart, 3);
		Assert.Equal(0, ScoreKeeper.instance.scoresGame.total);
		// A spawn tagged spawnjeep lies within 1 unit of the jeep, so the jeep was placed on one
		// of them.
		Assert.Contains(GameObject.FindGameObjectsWithTag("spawnjeep"), spawn => Vector3.Distance(spawn.transform.position, jeep.transform.position) < 1);
		Assert.Contains(Play.All<BlobShadowFollow>(), shadow => shadow.target == jeep.transform);
		Assert.Same(jeep.transform, ((SmoothFollow)Camera.main.GetComponent(typeof(SmoothFollow))).target);
		Assert.True(Vector3.Distance(Camera.main.transform.position, jeep.transform.position) < 12);
		Assert.Same(jeep.transform, GameLevel.instance.mainRadar.centerTransform);
		Assert.Equal("carSpawn", GlobalSound.instance.audio.clip.name);
		Assert.True(GlobalSound.instance.audio.isPlaying);
		Assert.True(Play.Playing("Engine"));
	}

	[Fact]
	public void Job03_DriveTheJeep () {
		YCar jeep = Play.Round();
		Vector3 start = jeep.transform.position;
		Transform hand = ((Speedometer)GameLevel.instance.camera3D.GetComponent(typeof(Speedometer))).speedometerHand;
		Host.SetAxis("Speed", 1);
		Host.SetAxis("Steering", -1);
		// Run(0.5f) runs 15 frames: t takes the values 0, 1/30 and so on up to 14/30, and the loop
		// stops at 0.5, which is not below 0.5 - 1e-4.
		Host.Run(0.5f);
		Assert.True(jeep.wheels.All(w => w.isGrounded()));
		Assert.True(Play.All<DirtParticleManager>().All(d => d.emitterA.emit));
		Assert.NotEmpty(Play.All<TireMark>());
		// Ground that takes no marks ends them: back on the terrain, the skidding wheels start anew.
		int marks = Play.All<TireMark>().Length;
		// One frame on layer 0 and one back on the terrain layer are enough for the TireMark count
		// to grow.
		Terrain.activeTerrain.gameObject.layer = 0;
		Host.Step();
		Terrain.activeTerrain.gameObject.layer = Layers.terrain;
		Host.Step();
		Assert.True(Play.All<TireMark>().Length > marks);
		Assert.True(jeep.transform.Find("Driver").animation.IsPlaying("turnLeft"));
		// The front wheels turn with the steering, the animator's steering parts with them, and its
		// axles sit where the wheels stand on the ground.
		JeepSuspensionAnimator suspension = (JeepSuspensionAnimator)jeep.GetComponent(typeof(JeepSuspensionAnimator));
		// 330 is a yaw of -30 degrees as localEulerAngles reports it in 0 to 360, with Steering at
		// -1. The turning part is compared in the jeep's own frame by first undoing the jeep's
		// rotation.
		Assert.Equal(330, jeep.scriptWheelFR.transform.localEulerAngles.y, 1);
		Assert.Equal(330, (Quaternion.Inverse(jeep.transform.rotation) * suspension.rightTurning.rotation).eulerAngles.y, 1);
		Assert.True(jeep.transform.InverseTransformPoint(suspension.rearAxle.position).y < -0.8f);
		Host.SetAxis("Steering", 0);
		// With two more seconds of throttle only (60 frames), the jeep must get more than 20 units
		// past its spawn on z, raise its engine pitch and move the speedometer hand.
		Host.Run(2);
		Assert.True(jeep.motorSpeed > 20);
		Assert.True(jeep.transform.position.z - start.z > 20);
		Assert.True(jeep.audio.pitch > 1.3f);
		Assert.NotEqual(0, hand.localEulerAngles.x, 1);
		// This check uses exact equality: the front axle sits at the midpoint of the two front
		// wheels.
		Assert.Equal(Vector3.Lerp(jeep.scriptWheelFL.transform.position, jeep.scriptWheelFR.transform.position, 0.5f), suspension.frontAxle.position);
		// The jeep's blob shadow is found through its parent's BlobShadowFollow target. Its first
		// mesh vertex, taken to world space, must lie 0.05 above the terrain height there, to two
		// decimals.
		BlobShadow shadow = Play.All<BlobShadow>().First(s => ((BlobShadowFollow)s.transform.parent.GetComponent(typeof(BlobShadowFollow))).target == jeep.transform);
		Vector3 corner = shadow.transform.TransformPoint(((MeshFilter)shadow.GetComponent(typeof(MeshFilter))).mesh.vertices[0]);
		Assert.Equal(Terrain.activeTerrain.SampleHeight(corner) + 0.05f, corner.y, 2);
	}

	[Fact]
	public void Job04_Boost () {
		YCar jeep = Play.Round();
		PowerupBoost boost = (PowerupBoost)jeep.GetComponent(typeof(PowerupBoost));
		Assert.True(Play.Playing("boostReady"));
		// The key goes into the pressed set, and the following Step runs the frame in which the
		// scripts see it.
		Host.PressKey("b");
		Host.Step();
		Assert.True(boost.boost);
		Assert.True(boost.flames.emit);
		Assert.True(Play.Playing("boostStart"));
		// 0.5 s is 15 frames and 0.6 s is 18, so the boost, which started one frame earlier, is
		// over within 34 frames, about 1.13 s.
		Host.Run(0.5f);
		Assert.True(jeep.rigidbody.velocity.z > 2);
		Host.Run(0.6f);
		Assert.False(boost.boost);
		Assert.False(boost.flames.emit);
		// A press right after the boost ends starts nothing; the ready sound plays again only
		// after 4 more seconds.
		Host.PressKey("b");
		Host.Step();
		Assert.False(boost.boost);
		Host.Run(4);
		Assert.True(Play.Playing("boostReady"));
	}

	[Fact]
	public void Job05_RoundTimerAndGameOver () {
		// Round(20) makes a 20 second round, so once play is under way the clock reads 19 and a
		// tenth.
		YCar jeep = Play.Round(20);
		Assert.Matches(@"Time: 19\.\d\nScore:0", Host.ScreenText);
		// Sandbox mode shows SANDBOX in place of the time from the next frame. The flag is cleared
		// again before the wait for the end.
		Global.instance.isSandbox = true;
		Host.Step();
		Assert.Contains("Time: SANDBOX\nScore:0", Host.ScreenText);
		Global.instance.isSandbox = false;
		// The end sound must come within the 20 s the clock has left, and play must stop within 2
		// s after that.
		Assert.True(Play.Until(() => Play.Playing("gameEnd"), 20));
		Assert.True(Play.Until(() => !GameLevel.instance.gamePlaying, 2));
		Assert.False(GameLevel.instance.camera3D.active);
		Assert.Equal("(Sending scores to server...)", ((GameGUI)Play.All<GameGUI>()[0]).textRank);
		Renderer driver = jeep.transform.Find("Driver").renderer;
		Host.Run(1);
		// One second after the end, the driver wears a material whose name starts with Catcher
		// Death. With no stunts the total is the 50-point pity grade, and profile.txt has been
		// written.
		Assert.StartsWith("Catcher Death", driver.material.name);
		Assert.True(Play.Shows("Round Summary", 2));
		Assert.Contains("Total: 50", Host.ScreenText);
		Assert.Contains("A for Effort (It's a pity grade): 50", Host.ScreenText);
		Assert.True(File.Exists("profile.txt"));
		Host.Run(2);
		Assert.False(driver.enabled);
		SmoothFollow follow = (SmoothFollow)Camera.main.GetComponent(typeof(SmoothFollow));
		Assert.Equal(1, follow.distance, 1);
		Assert.Equal(7, follow.height, 1);
	}

	[Fact]
	public void Job06_Stunts () {
		Play.Airborne();
		MoveTo moveTo = (MoveTo)Camera.main.GetComponent(typeof(MoveTo));
		// Within 1 s of take-off, the camera's MoveTo takes over from SmoothFollow and time runs
		// at less than 0.9 of normal.
		Assert.True(Play.Until(() => moveTo.enabled && Time.timeScale < 0.9f, 1));
		Assert.False(((SmoothFollow)Camera.main.GetComponent(typeof(SmoothFollow))).enabled);
		Assert.True(Play.Shows("m Jump!", 6));
		// By the time the jump message shows, the jump record is over 32 and MoveTo has handed the
		// camera back.
		Assert.True(RecordKeeper.instance.GetValue("Farthest Jump") > 32);
		Assert.False(moveTo.enabled);

		// The README's inputs, given 1.1 s into the round as the example gives them: a hard turn
		// lifts the inner wheels, and a take-off astride the kicker's edge rolls the jeep over.
		Play.Round();
		// Runs frames until Time.time reaches 1.1 s. If the round is already past 1.1 s the count
		// is negative and no frame runs.
		Host.Run(1.1f - Time.time);
		Host.SetAxis("Speed", 1);
		Host.SetAxis("Steering", 1);
		Host.Run(1.9f);
		Host.SetAxis("Steering", 0);
		Assert.True(Play.Shows("s 2-Wheel!", 6));
		Play.Round();
		Host.Run(1.1f - Time.time);
		Host.SetAxis("Speed", 1);
		Host.Run(1);
		// Three legs of 0.7 s each, 21 frames apiece: a little right, a little left, then
		// straight.
		foreach (float steer in new[] { 0.2f, -0.2f, 0 }) {
			Host.SetAxis("Steering", steer);
			Host.Run(0.7f);
		}
		Assert.True(Play.Shows("Barrel Roll!", 14));
	}

	[Fact]
	public void Job07_ScoringCore () {
		Play.Round();
		// A rotation of 200 sent on the stunt channel is scored as a barrel roll worth 2,450 and
		// counted as one stunt.
		OldMessage.instance.Send("stunt", "StuntRotation", new MessageStuntRotation(200));
		Assert.True(Play.Shows("Barrel Roll!\n2,450 points!"));
		Assert.Contains("1x Stunt", Host.ScreenText);
		DataScores level = ScoreKeeper.instance.scoresLevel;
		Assert.Equal(2450, level.GetScoreForType("stunt"));
		Assert.Equal(2450, level.GetTotalSafe());
		ScoreDisplay row = level.GetTypesDisplay(0).displays.Single();
		Assert.Equal("Stunt: 2,450", row.name + ": " + row.score);
		Assert.Equal(new[] { "stunt", "180", "2450", "1" }, ((DataScoreEvent)level.scoreEvents[0]).ToString().Split("**").Skip(3).Take(4));
		// The generic GetComponent enables the combo debug display. On the next frame it draws the
		// combo type, its count and a time with two decimals followed by s.
		ScoreKeeper.instance.GetComponent<DebugComboDisplay>().enabled = true;
		Host.Step();
		Assert.Matches(@"Stunt\n1\n1\.\d\ds", Host.ScreenText);
		Assert.True(Play.Until(() => ((ScoreCombo)ScoreKeeper.instance.GetCombo("stunt")).currentCombo == 0, 3));
	}

	[Fact]
	public void Job08_Records () {
		// Profile lines are tab-separated: a type letter (i or f), the record name and its value.
		File.WriteAllText("profile.txt", "i\tTotal Raptor Kills\t7\nf\tFarthest Jump\t40.5\n");
		Play.Load(keepProfile: true);
		RecordKeeper records = RecordKeeper.instance;
		Assert.Equal("40.50m", records.Get("Farthest Jump").GetString(EnumRecordScope.Global));
		records.AddTo("Total Raptor Kills");
		// The three values read as level, game and global. The level and game counts go from 0 to
		// 1, and the global 7 from the profile becomes 8. The resets below fit this order: a new
		// level clears only the first value, a new game the first two.
		Assert.Equal(new float[] { 1, 1, 8 }, records.Get("Total Raptor Kills").values);
		// 12.25 passes the level and game values, both 0, but not the global 40.5, and gives 2. 45
		// passes all three and gives 3.
		Assert.Equal(2, records.Save("Farthest Jump", 12.25f));
		Assert.Equal(3, records.Save("Farthest Jump", 45));
		// Constructing the message is all that is needed for the reset to take effect.
		new MessageNewLevel();
		Assert.Equal(new float[] { 0, 45, 45 }, records.Get("Farthest Jump").values);
		new MessageNewGame();
		Assert.Equal(new float[] { 0, 0, 45 }, records.Get("Farthest Jump").values);
		// Global records serialize as name, shown value and raw value, joined by {*} and ended by
		// {|}.
		Assert.Contains("Farthest Jump{*}45.00m{*}45{|}", records.SerializeRecords(EnumRecordScope.Global));
		Assert.Contains("Total Raptor Kills{*}8{*}8{|}", records.SerializeRecords(EnumRecordScope.Global));
		// After the profile is saved and the level loaded again, the global values 8 and 45 come
		// back from profile.txt.
		Evvivan.instance.SaveProfile();
		Play.Load(keepProfile: true);
		Assert.Equal(8, RecordKeeper.instance.GetValue("Total Raptor Kills", EnumRecordScope.Global));
		Assert.Equal(45, RecordKeeper.instance.GetValue("Farthest Jump", EnumRecordScope.Global));
	}

	[Fact]
	public void Job09_RaptorHerd () {
		YCar jeep = Play.Round();
		// Waits up to 3 s for three raptors to finish their set-up before the list is taken.
		Assert.True(Play.Until(() => Play.All<RaptorController>().Count(r => r.init) == 3, 3));
		RaptorController[] raptors = Play.All<RaptorController>();
		// The jeep, the catcher, the pteranodon and the raptors.
		Assert.Equal(6, Play.All<MeshRenderer>().Count(r => r.name == "Radar Blip(Clone)"));
		foreach (RaptorController raptor in raptors) {
			Assert.Equal(Terrain.activeTerrain.SampleHeight(raptor.transform.position), raptor.transform.position.y, 2);
			Assert.Contains(Play.All<BlobShadowFollow>(), shadow => shadow.target == raptor.transform);
		}
		Assert.Single(EnemyManager.instance.GetNeighbors(raptors[0]), r => r != null);
		float before = raptors.Min(r => Vector3.Distance(r.transform.position, jeep.transform.position));
		Host.Run(3);
		// Over 90 frames the raptors run off: the closest one ends more than 5 units farther from
		// the jeep than at the start.
		Assert.True(raptors.Min(r => Vector3.Distance(r.transform.position, jeep.transform.position)) > before + 5);
		Assert.Contains(raptors, r => r.animation.IsPlaying("run"));

		// Once the jeep is moved far away, every raptor is disabled and inactive within 3 s.
		jeep.transform.position = new Vector3(20, Level.terrainBase + 1, 390);
		Assert.True(Play.Until(() => raptors.All(r => !r.enabled && !r.gameObject.active), 3));
	}

	[Fact]
	public void Job10_RaptorKill () {
		YCar jeep = Play.Round();
		RaptorController raptor = Play.Raptor();
		// This first frame gives the head a position from which its swing is then measured.
		Host.Step();
		// The head's swing in the last frame, and the pose the animation gave the body.
		raptor.transform.Find("Head").localPosition += new Vector3(0.3f, 0.1f, 0);
		Host.Step();
		Vector3 swing = ((RaptorPiece)raptor.transform.Find("Head").GetComponent(typeof(RaptorPiece))).velocity;
		raptor.transform.Find("Tail").localPosition += new Vector3(0.3f, 0.1f, 0);
		Vector3 tail = raptor.transform.Find("Tail").localPosition;
		Vector3 place = raptor.transform.position;
		// The contact is queued and delivered after the physics of the next fixed step. At 1/30 s
		// a frame and a 0.02 s fixed step, every unscaled frame runs at least one, so a single
		// Step destroys the raptor. A destroyed object tests false.
		Host.Collide(jeep.gameObject, raptor.gameObject, 20);
		Host.Step();
		Assert.False(raptor);
		RaptorRagdoll ragdoll = Play.All<RaptorRagdoll>().Single();
		// The ragdoll takes the raptor's exact place, keeps the tail pose to within 0.05 and
		// carries on the head's swing to within 0.5.
		Assert.Equal(place, ragdoll.transform.position);
		Assert.True(Vector3.Distance(tail, ragdoll.transform.Find("Tail").localPosition) < 0.05f);
		Assert.True(swing.magnitude > 5 && Vector3.Distance(swing, ragdoll.transform.Find("Head").rigidbody.velocity) < 0.5f);
		Assert.True(Play.Until(() => Time.timeScale < 0.5f, 1));
		Assert.True(((MoveTo)Camera.main.GetComponent(typeof(MoveTo))).enabled);
		Assert.True(Play.Playing("enemyKilled"));
		Assert.Contains(Play.All<FeatherParticleCycles>(), feathers => feathers.transform.parent == ragdoll.transform);
		Assert.Contains(Play.All<BlobShadowFollow>(), shadow => shadow.target == ragdoll.transform);
		Assert.True(Play.Shows("Epic Roadkill!\n1,600 points!"));
		Assert.Equal(1, RecordKeeper.instance.GetValue("Total Raptor Kills"));
		Assert.True(Play.Until(() => jeep.transform.Find("Driver").animation.IsPlaying("victory"), 12));
		Assert.True(Play.Until(() => Time.timeScale > 0.99f, 5));
		// Once time is back to normal every ragdoll piece lies on the terrain; with no lift, no
		// Flying Raptor message comes.
		Assert.All(ragdoll.pieces, p => Assert.Equal(Terrain.activeTerrain.SampleHeight(p.transform.position), p.transform.position.y, 2));
		Assert.False(Play.Shows("Flying Raptor!", 2));
		// The kill pushed the parked jeep ahead: it is on its wheels and drives on.
		Assert.True(jeep.transform.up.y > 0.9f);
		float z = jeep.transform.position.z;
		Host.SetAxis("Speed", 1);
		Host.Run(2);
		Assert.True(jeep.transform.position.z > z + 5);
	}

	[Fact]
	public void Job11_FlyingRaptor () {
		YCar jeep = Play.Round();
		RaptorController raptor = Play.Raptor();
		// The jeep moves forward at 3 units a second and the hit comes through the raptor's
		// controller. The kill scores the plain 800-point Roadkill without slowing time.
		jeep.rigidbody.velocity = jeep.transform.forward * 3;
		Host.ControllerHit(raptor.gameObject, jeep.gameObject);
		Assert.True(Play.Shows("Roadkill!\n800 points!", 2));
		Assert.Equal(1, Time.timeScale);
		RaptorRagdoll ragdoll = Play.All<RaptorRagdoll>().Single();
		// Launching every piece upward at 15 brings the airborne message within 4 s and more than
		// 2 s of recorded airtime.
		foreach (RaptorPiece piece in ragdoll.pieces) piece.rigidbodyC.velocity = Vector3.up * 15;
		Assert.True(Play.Shows("Flying Raptor!", 4));
		Assert.True(Play.Until(() => RecordKeeper.instance.GetValue("Total Raptor Airtime") > 2, 2));
		Assert.True(Play.Shows("s Flight!"));
	}

	[Fact]
	public void Job12_Pteranodons () {
		YCar jeep = Play.Round();
		PteranodonController ptero = Play.All<PteranodonController>().Single();
		Transform path = ptero.transform.parent;
		Assert.Equal("Pteranodon Path", path.name);
		Assert.True(ptero.animation.IsPlaying("glide"));
		Assert.Equal(10, ptero.animation["flap"].layer);
		Host.Step();
		// The path moves 1 unit on z each frame of 1/30 s, which is 30 units a second, the z speed
		// every piece must report.
		for (int i = 0; i < 3; i++) {
			path.position += new Vector3(0, 0, 1);
			Host.Step();
		}
		Assert.All(ptero.pieces, piece => Assert.Equal(30, piece.velocity.z, 1));
		Vector3 place = ptero.transform.position;
		// Hit at speed 10, the ragdoll appears within 1 unit of the pteranodon and keeps its 30
		// units a second on z.
		Host.Collide(jeep.gameObject, ptero.gameObject, 10);
		Host.Step();
		Assert.False(ptero);
		PteranodonRagdoll ragdoll = Play.All<PteranodonRagdoll>().Single();
		Assert.True(Vector3.Distance(place, ragdoll.transform.position) < 1);
		Assert.All(ragdoll.pieces, piece => Assert.Equal(30, piece.rigidbodyC.velocity.z, 0));
		Assert.True(Play.Shows("Holy Pterosaur!"));
		Assert.Equal(1, RecordKeeper.instance.GetValue("Total Pteranodon Kills"));
		// The catcher's trigger fires with the second piece: the meat message shows and gravity is
		// off for all pieces.
		Host.Trigger(Host.Find("Catcher"), ragdoll.pieces[1].gameObject);
		Assert.True(Play.Shows("Pteranodon Meat!"));
		Assert.All(ragdoll.pieces, piece => Assert.False(piece.rigidbodyC.useGravity));
	}

	[Fact]
	public void Job13_Capture () {
		YCar jeep = Play.Round();
		GameObject catcher = Host.Find("Catcher");
		RaptorController raptor = Play.Raptor();
		// The raptor is placed on the catcher before the trigger, so the ragdoll that replaces it
		// is marked as captured alive.
		raptor.transform.position = catcher.transform.position;
		Host.Trigger(catcher, raptor.gameObject);
		Host.Step();
		RaptorRagdoll ragdoll = Play.All<RaptorRagdoll>().Single();
		Assert.True(ragdoll.capturedAlive);
		Host.Step();
		GameObject piece = ragdoll.pieces[1].gameObject;
		Towable towable = (Towable)ragdoll.GetComponent(typeof(Towable));
		// A fired chain end is hooked to a ragdoll piece. Catching that piece frees it from the
		// chain and marks the towable dead.
		TowEnd end = Play.Fire();
		Play.Hook(end, piece, towable);
		Host.Trigger(catcher, piece);
		Assert.True(Play.Shows("Live Specimen!\n"));
		Assert.All(ragdoll.pieces, p => Assert.False(p.rigidbodyC.useGravity));
		Assert.True(towable.dead);
		Assert.Empty(end.connected);
		Assert.Equal(1, RecordKeeper.instance.GetValue("Total Raptors Caught"));
		Assert.True(Play.Playing("catcher"));
		// The caught piece rises more than 1 unit within 6 s, the driver plays victory, and the
		// piece is gone within 10 s.
		float low = piece.transform.position.y;
		Assert.True(Play.Until(() => piece.transform.position.y > low + 1, 6));
		Assert.True(Play.Until(() => jeep.transform.Find("Driver").animation.IsPlaying("victory"), 5));
		Assert.True(Play.Until(() => !piece, 10));

		// A caught crate rises more than 2 above the terrain base, its red drops below 0.9 and it
		// is destroyed within 15 s.
		GameObject crate = Host.Find("Crate");
		Host.Trigger(catcher, crate);
		Assert.True(Play.Shows("Crate!\n"));
		Assert.Equal(1, RecordKeeper.instance.GetValue("Total Crates Caught"));
		Assert.True(Play.Until(() => crate.transform.position.y > Level.terrainBase + 2, 2));
		Assert.True(Play.Until(() => crate.renderer.material.color.r < 0.9f, 3));
		Assert.True(Play.Until(() => !crate, 15));
	}

	[Fact]
	public void Job14_Orbs () {
		YCar jeep = Play.Round(20);
		OrbManager orbs = OrbManager.instance;
		Assert.Equal(100, orbs.collectibleEmitter.particleCount);
		CollectibleOrb orb = (CollectibleOrb)Host.Find("Orb 0").GetComponent(typeof(CollectibleOrb));
		Host.Trigger(orb.gameObject, jeep.gameObject);
		Host.Step();
		// A collected orb's particle is moved down to y = -20.
		Assert.Equal(-20, orbs.collectibleEmitter.particles[orb.particleID].position.y);
		Assert.True(Play.Playing("orbCollect"));
		Assert.NotEmpty(Play.All<FadeAndDelete>());
		Assert.True(Play.Shows("Orb 1/100\n800 points!"));
		Assert.Equal(1, RecordKeeper.instance.GetValue("Orbs Picked Up"));
		// Orbs 1 to 9 are triggered with no frame between them. The contacts queue up and are
		// delivered together with the next fixed step, making 10 of the 100.
		for (int id = 1; id < 10; id++)
			Host.Trigger(Host.Find("Orb " + id), jeep.gameObject);
		Assert.True(Play.Shows("Orb Collector", 25));

		// The save must have written profile.txt before the next round loads it. That round then
		// has 10 orbs collected and 90 left, and reports orb 0 as an old orb.
		Assert.True(Play.Until(() => File.Exists("profile.txt"), 5));
		Play.Round(keepProfile: true);
		orbs = OrbManager.instance;
		Assert.Equal(10, orbs.collectedEmitter.particleCount);
		Assert.Equal(90, orbs.collectibleEmitter.particleCount);
		Host.Trigger(Host.Find("Orb 0"), GameLevel.instance.playerCar.gameObject);
		Assert.True(Play.Shows("Old Orb (10)"));
	}

	[Fact]
	public void Job15_JeepDamage () {
		YCar jeep = Play.Round();
		JeepDamage damage = (JeepDamage)jeep.GetComponent(typeof(JeepDamage));
		GameObject wall = Host.Find("Rock Wall");
		// Two hits are queued for one frame: the bumper at 12 and the left damage zone at 20. Only
		// the first of the five parts breaks; the left door leaves the jeep's hierarchy and hangs
		// on a hinge joined to the jeep's body.
		Host.Collide(jeep.transform.Find("Bumper").gameObject, wall, 12);
		Host.Collide(jeep.transform.Find("Damage Left").gameObject, wall, 20);
		Host.Step();
		Assert.Equal(new[] { true, false, false, false, false }, damage.broken);
		Assert.Null(jeep.transform.Find("Left Door"));
		Assert.True(Play.Playing("carHitBig"));
		HingeJoint loose = Play.All<HingeJoint>().Single();
		Assert.Same(jeep.rigidbody, loose.connectedBody);
		Assert.True(Play.Shows("Broken Left Door!\n"));
		// Breaking the joint with 5000 sends OnJointBreak and destroys the joint. After that the
		// door counts as gone and 4 parts remain.
		Host.BreakJoint(loose, 5000);
		Host.Step();
		Assert.True(damage.gone[0]);
		Assert.Equal(4, damage.CountRemaining());
		Assert.True(Play.Shows("Destroyed Left Door!\n"));
	}

	[Fact]
	public void Job16_Camera () {
		YCar jeep = Play.Round();
		Camera main = Camera.main;
		SmoothFollow follow = (SmoothFollow)main.GetComponent(typeof(SmoothFollow));
		// After 4 s the follow distance settles at 6. The camera sits more than 4 behind and more
		// than 1 above the jeep, and looks within 3 degrees of it.
		Host.Run(4);
		Assert.InRange(follow.distance, 5.9f, 6.1f);
		Vector3 fromJeep = jeep.transform.InverseTransformPoint(main.transform.position);
		Assert.True(fromJeep.z < -4 && fromJeep.y > 1);
		Assert.True(Vector3.Angle(main.transform.forward, jeep.transform.position - main.transform.position) < 3);
		// The global view-to-world matrix has no translation in its last column and the camera's
		// right vector as its first column.
		Matrix4x4 view = Shader.GetGlobalMatrix("_ViewToWorld");
		Assert.Equal(new Vector4(0, 0, 0, 1), view.GetColumn(3));
		Assert.Equal((Vector4)main.transform.right, view.GetColumn(0));

		// Follow distance steps with the chain: about 8 while the chain is out, 11 with a raptor
		// hooked, and 6 again once space releases it.
		TowEnd end = Play.Fire();
		Host.Run(4);
		Assert.InRange(follow.distance, 7.9f, 8.1f);
		RaptorController raptor = Play.Raptor();
		Play.Hook(end, raptor.gameObject, (Towable)raptor.GetComponent(typeof(Towable)));
		Assert.True(Play.Playing("chainConnect"));
		Host.Run(4);
		Assert.InRange(follow.distance, 10.9f, 11.1f);
		Host.PressKey("space");
		Host.Run(4);
		Assert.InRange(follow.distance, 5.9f, 6.1f);

		// An orbit event keeps the camera's distance to the jeep while its flat offset turns by 20
		// degrees over one second.
		CameraManager.instance.StartCameraEvent("Orbit", new CameraData(3, jeep.transform, null, false, 0, 9));
		float distance = Vector3.Distance(main.transform.position, jeep.transform.position);
		Vector3 before = Vector3.Scale(main.transform.position - jeep.transform.position, new Vector3(1, 0, 1));
		Host.Run(1);
		Assert.Equal(distance, Vector3.Distance(main.transform.position, jeep.transform.position), 1);
		Assert.Equal(20, Vector3.Angle(before, Vector3.Scale(main.transform.position - jeep.transform.position, new Vector3(1, 0, 1))), 0);
		// A look event brings the camera within 0.1 of the point 2 above and 5 behind the jeep,
		// measured in the jeep's own axes.
		CameraManager.instance.StartCameraEvent("Look", new CameraData(5, jeep.transform, null, false, 2, 10));
		Vector3 dest = jeep.transform.position + jeep.transform.TransformDirection(new Vector3(0, 2, -5));
		Assert.True(Play.Until(() => Vector3.Distance(main.transform.position, dest) < 0.1f, 3));
	}

	[Fact]
	public void Job17_Time () {
		YCar jeep = Play.Round();
		GlobalTime time = GlobalTime.instance;
		time.StartTimeEvent("Test", 0.5f, -1);
		// A second start of the same event keeps its first speed.
		time.StartTimeEvent("Test", 0.1f, -1);
		// Time scale falls below 0.55 within 3 s, following the first start's 0.5.
		Assert.True(Play.Until(() => Time.timeScale < 0.55f, 3));
		Host.Collide(jeep.gameObject, Play.Raptor().gameObject, 20);
		Assert.True(Play.Until(() => Play.All<FeatherParticleCycles>().Length == 1, 1));
		ParticleRenderer feathers = (ParticleRenderer)Play.All<FeatherParticleCycles>()[0].renderer;
		// A kill during the event asks for 0.2, lower than 0.5. The feathers cycle 70 times while
		// that lasts and 30 once the request is back at 0.5, and ending the test event returns it
		// to 1.
		Assert.Equal(0.2f, time.desiredTime);
		Assert.True(Play.Until(() => Time.timeScale < 0.21f, 3));
		Assert.Equal(70, feathers.uvAnimationCycles);
		Assert.True(Play.Until(() => time.desiredTime == 0.5f, 7));
		Assert.Equal(30, feathers.uvAnimationCycles);
		time.EndTimeEvent("Test");
		Assert.Equal(1, time.desiredTime);

		// With scaleFixedTime on, the fixed step scales along with time: 0.02 × 0.25 = 0.005.
		time.scaleFixedTime = true;
		time.StartTimeEvent("Slow", 0.25f, 30);
		Host.Step();
		Assert.Equal(0.25f, Time.timeScale, 2);
		Assert.Equal(0.005f, Time.fixedDeltaTime, 3);
		// Setting disableAfter to the current time ends the slowing on the next frame, restoring 1
		// and 0.02.
		time.disableAfter = Time.time;
		Host.Step();
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0.02f, Time.fixedDeltaTime, 3);
	}

	[Fact]
	public void Job18_Messaging () {
		// The debug flag is set before the round's scripts start; the messenger's debug text is
		// then expected on screen.
		Play.Round(beforeStart: () => Global.instance.debug = true);
		SmoothFollow follow = (SmoothFollow)Camera.main.GetComponent(typeof(SmoothFollow));
		Host.Run(2);
		// A GameOver with 0 is sent, then one with true after the camera manager stops listening
		// on gameloop. Two seconds later the follow distance must still be about 6.
		OldMessage.instance.Send("gameloop", "GameOver", 0);
		OldMessage.instance.StopListen("gameloop", CameraManager.instance.gameObject);
		OldMessage.instance.Send("gameloop", "GameOver", true);
		Host.Run(2);
		Assert.InRange(follow.distance, 5.5f, 6.5f);

		GameObject listener = new GameObject("Listener");
		Messenger.instance.Listen("game", listener);
		int listeners = ((System.Collections.ArrayList)Messenger.instance.listeners["game"]).Count;
		// The listener is destroyed at once, and constructing the next message drops it from the
		// game list, leaving one fewer listener.
		Object.DestroyImmediate(listener);
		new MessageNewLevel();
		Assert.Equal(listeners - 1, ((System.Collections.ArrayList)Messenger.instance.listeners["game"]).Count);
		Host.Step();
		Assert.Contains("Messenger\nevvivan: 1\ngame: 2", Host.ScreenText);
	}

	[Fact]
	public void Job19_Radar () {
		YCar jeep = Play.Round();
		RadarDisplay radar = GameLevel.instance.mainRadar;
		RadarObject catcher = (RadarObject)Host.Find("Catcher").GetComponent(typeof(RadarObject));
		Vector3 offset = Vector3.Scale(catcher.transform.position - jeep.transform.position, new Vector3(1, 0, 1));
		Vector3 blip = radar.getBlipPosition(catcher) - radar.transform.position;
		// Blips scale flat distance by 0.5 per 100 units. For example, a catcher 60 units away
		// lies 0.3 from the radar's centre, 0.1 above it and in the same direction.
		Assert.Equal(offset.magnitude / 100 * 0.5f, new Vector3(blip.x, 0, blip.z).magnitude, 3);
		Assert.Equal(0.1f, blip.y, 3);
		Assert.True(Vector3.Angle(offset, new Vector3(blip.x, 0, blip.z)) < 1);
		Assert.Contains(Play.All<MeshRenderer>(), r => r.name == "Radar Blip(Clone)" && r.transform.position == radar.getBlipPosition(catcher));

		// Turning the jeep by 90 degrees turns the blips by -90. The pteranodon's blip is held on
		// the rim, 0.5 from the centre.
		jeep.transform.rotation = Quaternion.Euler(0, 90, 0);
		Host.Step();
		offset = Vector3.Scale(catcher.transform.position - jeep.transform.position, new Vector3(1, 0, 1));
		blip = radar.getBlipPosition(catcher) - radar.transform.position;
		Assert.True(Vector3.Angle(Quaternion.Euler(0, -90, 0) * offset, new Vector3(blip.x, 0, blip.z)) < 1);
		RadarObject pteranodon = (RadarObject)Play.All<PteranodonController>()[0].GetComponent(typeof(RadarObject));
		Vector3 rim = radar.getBlipPosition(pteranodon) - radar.transform.position;
		Assert.Equal(0.5f, new Vector3(rim.x, 0, rim.z).magnitude, 3);

		int blips = Play.All<MeshRenderer>().Count(r => r.name == "Radar Blip(Clone)");
		// Disabling a RadarObject removes its blip by the next frame; enabling it restores the
		// count with no frame run in between.
		catcher.enabled = false;
		Host.Step();
		Assert.Equal(blips - 1, Play.All<MeshRenderer>().Count(r => r.name == "Radar Blip(Clone)"));
		catcher.enabled = true;
		Assert.Equal(blips, Play.All<MeshRenderer>().Count(r => r.name == "Radar Blip(Clone)"));
	}

	[Fact]
	public void Job20_Proximity () {
		YCar jeep = Play.Round();
		// The proximity manager's track list is turned into an array of scripts, and each tracked
		// kind is found in it exactly once.
		MonoBehaviour[] tracked = (MonoBehaviour[])ActiveManager.instance.track.ToBuiltin(typeof(MonoBehaviour));
		ProximityEnabler waterfall = tracked.OfType<ProximityEnabler>().Single();
		ProximityGameObject ruins = tracked.OfType<ProximityGameObject>().Single();
		ProximityHierarchy nest = tracked.OfType<ProximityHierarchy>().Single();
		Catcher catcher = tracked.OfType<Catcher>().Single();
		// At the start position, after 2 s the waterfall's renderer and audio are off, the ruins'
		// object and the nest are inactive, and the catcher stays enabled.
		Host.Run(2);
		Assert.False(waterfall.renderer.enabled);
		Assert.False(waterfall.audio.enabled);
		Assert.False(ruins.gameObjectsToEnable[0].active);
		Assert.False(nest.gameObject.active);
		Assert.True(catcher.enabled);
		Assert.Equal(3, Play.All<RaptorController>().Length);
		// A raptor gone takes its shadow along, and what was destroyed leaves the list.
		RaptorController gone = Play.All<RaptorController>()[0];
		BlobShadowFollow shadow = Play.All<BlobShadowFollow>().Single(s => s.target == gone.transform);
		// Destroy waits for the end of the frame. A second later the shadow that followed the
		// raptor has also left the track list.
		Object.Destroy(gone.gameObject);
		Host.Run(1);
		Assert.DoesNotContain(shadow, (MonoBehaviour[])ActiveManager.instance.track.ToBuiltin(typeof(MonoBehaviour)));

		// Near (60, 360) the waterfall comes on, a raptor is near (60, 350), the catcher is
		// switched off and raptors below z 200 are disabled.
		jeep.transform.position = new Vector3(60, Level.terrainBase + 1, 360);
		Host.Run(2);
		Assert.True(waterfall.renderer.enabled);
		Assert.True(waterfall.audio.enabled);
		Assert.Contains(Play.All<RaptorController>(), r => Vector3.Distance(r.transform.position, new Vector3(60, Level.terrainBase, 350)) < 15);
		Assert.False(catcher.enabled);
		Assert.All(Play.All<RaptorController>().Where(r => r.transform.position.z < 200), r => Assert.False(r.enabled));

		// At (370, 370) the ruins' object and the nest with its eggs come on, and the waterfall
		// goes off again.
		jeep.transform.position = new Vector3(370, Level.terrainBase + 1, 370);
		Host.Run(2);
		Assert.True(ruins.gameObjectsToEnable[0].active);
		Assert.True(nest.gameObject.active);
		Assert.True(nest.transform.Find("Nest Eggs").gameObject.active);
		Assert.False(waterfall.renderer.enabled);
	}

	[Fact]
	public void Job21_Sound () {
		YCar jeep = Play.Round();
		GlobalSound sound = GlobalSound.instance;
		// Speeds are passed squared: 10², 10² again, 40² and 2². This leaves exactly one source on
		// enemyFall and one on enemyFallBig.
		sound.EnemyFall(10 * 10, jeep.transform);
		sound.EnemyFall(10 * 10, jeep.transform);
		sound.EnemyFall(40 * 40, jeep.transform);
		sound.EnemyFall(2 * 2, jeep.transform);
		Assert.Single(Play.All<AudioSource>(), s => s.clip && s.clip.name == "enemyFall");
		Assert.Single(Play.All<AudioSource>(), s => s.clip && s.clip.name == "enemyFallBig");
		// The gate lasts 1.8 times the length of the sound's own clip, the car spawn clip by now.
		Host.Run(2.5f);
		sound.EnemyFall(10 * 10, jeep.transform);
		Assert.False(Play.Playing("enemyFall"));
		Host.Run(0.3f);
		sound.EnemyFall(10 * 10, jeep.transform);
		Assert.True(Play.Playing("enemyFall"));
		Host.Collide(jeep.gameObject, Host.Find("Rock Wall"), 10);
		Host.Step();
		// Hits of 30² and 50² play the small and the normal hit sounds but not the big one, and
		// the chain drag loop plays at volume 0.
		sound.CarHit(30 * 30, jeep);
		sound.CarHit(50 * 50, jeep);
		Assert.True(Play.Playing("carHitSmall") && Play.Playing("carHit") && !Play.Playing("carHitBig"));
		Assert.True(sound.chainDragLoop.isPlaying);
		Assert.Equal(0, sound.chainDragLoop.volume);
		Host.SetAxis("Speed", 1);
		Host.Run(2);
		Assert.True(jeep.audio.pitch > 1.3f);
		Assert.True(((EngineSound)jeep.GetComponent(typeof(EngineSound))).dirtLoop.volume > 0);

		// With muteSound set before start, GlobalSound is disabled, its kill clips are empty and
		// the jeep has no EngineSound or AudioSource, so EnemyFall plays nothing.
		jeep = Play.Round(beforeStart: () => Global.instance.muteSound = true);
		Assert.False(GlobalSound.instance.enabled);
		Assert.True(GlobalSound.instance.enemyKilled[0] == null);
		Assert.Null(jeep.GetComponent(typeof(EngineSound)));
		Assert.Null(jeep.audio);
		GlobalSound.instance.EnemyFall(10 * 10, jeep.transform);
		Assert.False(Play.Playing("enemyFall"));
	}

	[Fact]
	public void Job22_ProtectedValues () {
		Play.Load();
		Protected values = Protected.instance;
		// 1.5 + 2.25 = 3.75 and 7 + 5 = 12. The stored int string does not hold the plain text 12
		// but decrypts to it, and an unknown key reads as 0.
		values.SetFloat("speed", 1.5f);
		Assert.Equal(3.75f, values.AddToFloat("speed", 2.25f));
		Assert.Equal(3.75f, values.GetFloat("speed"));
		Assert.Equal(7, values.AddToInt("count", 7));
		Assert.Equal(12, values.AddToInt("count", 5));
		Assert.DoesNotContain("12", (string)values.hashInts["count"]);
		Assert.Equal("12", Protected.Decrypt((string)values.hashInts["count"]));
		Assert.Equal(0, values.GetInt("unknown"));
	}

	[Fact]
	public void Job23_OlderScorerAndLeaderboard () {
		File.WriteAllText("profile.txt", "f\tFarthest Jump\t60\ni\tTotal Score\t1000\n");
		// The profile gives a Farthest Jump of 60 and a Total Score of 1000, which NewGame reads
		// into the older scorer.
		Play.Round(keepProfile: true);
		GlobalScore score = GlobalScore.instance;
		score.NewGame();
		Assert.Equal(60f, score.records["Farthest Jump"]);
		Assert.Equal(1000, score.scoreTotal);
		Host.Run(1.5f);
		// The jump sent 1.5 s in, with 1.2 and 45, scores 1,250, and the protected versionInfo
		// value holds the same 1250.
		OldMessage.instance.Send("stunt", "StuntJump", new MessageStuntJump(1.2f, 45, false, false));
		Assert.Equal(1250, score.scoreLevel);
		Assert.Equal(1250, Protected.instance.GetInt("versionInfo"));
		Host.Step();
		Assert.Equal(2, Host.ScreenText.Split('\n').Count(line => line == "1x Stunt"));
		Assert.True(Play.Shows("45.0m Jump!\n1,250 points!", 8));
		score.CalculateBonuses();
		Assert.Empty(score.postBonus);
		// Saving adds the level's 1250 to the profile's 1000 for 2250, and stores 1.2 as the
		// longest airtime.
		EvvivanProfile profile = Evvivan.instance.profile;
		Evvivan.instance.SaveProfile();
		Assert.Equal(2250, profile.GetInt("Total Score", 0));
		Assert.Equal(1.2f, profile.GetFloat("Longest Airtime", 0));

		GameGUI gui = Play.All<GameGUI>()[0];
		// The upload runs as a coroutine started on the GUI. One frame later the rank text shows
		// both ranks, or shows the connection error once the server is marked unreachable.
		gui.StartCoroutine(gui.SendScores());
		Host.Step();
		Assert.Matches(@"^Daily Rank: \d+  \|  All-Time Rank: \d+$", gui.textRank);
		EvvivanServer.reachable = false;
		gui.StartCoroutine(gui.SendScores());
		Host.Step();
		Assert.Equal("(Connection error.)", gui.textRank);
	}

	[Fact]
	public void Job24_LevelHelpers () {
		// Console output goes to a string writer. The reported card is set to a slow one only for
		// the load, and is put back in finally even if the load throws.
		TextWriter console = System.Console.Out;
		var log = new StringWriter();
		System.Console.SetOut(log);
		string name = SystemInfo.graphicsDeviceName, vendor = SystemInfo.graphicsDeviceVendor;
		SystemInfo.graphicsDeviceName = "NVIDIA GeForce FX 5200";
		SystemInfo.graphicsDeviceVendor = "NVIDIA Corporation";
		try {
			Play.Load();
		}
		finally {
			SystemInfo.graphicsDeviceName = name;
			SystemInfo.graphicsDeviceVendor = vendor;
		}
		Terrain terrain = Terrain.activeTerrain;
		Assert.Equal(1000, terrain.treeDistance);
		Assert.Equal(0, terrain.detailObjectDistance);
		Assert.Equal(15, terrain.heightmapPixelError);
		Assert.False(((GlowEffect)GameLevel.instance.gameCameras[0].GetComponent(typeof(GlowEffect))).enabled);
		Assert.Contains("Slow NVIDIA card detected", log.ToString());
		Assert.DoesNotContain("Missing References", log.ToString());

		Assert.Equal(GUI.skin.button.name, GlobalGUI.instance.styleButtonLeft.name);
		Assert.Equal(TextAnchor.UpperLeft, GlobalGUI.instance.styleButtonLeftDisabled.alignment);
		Assert.Equal(Color.gray, GlobalGUI.instance.styleButtonLeftDisabled.normal.textColor);
		Assert.Equal(TextAnchor.MiddleRight, GlobalGUI.instance.styleLabelRight.alignment);

		// (1 << 10) | (1 << 14) is 1024 + 16384 = 17408, and the exclusive mask clears only bit
		// 12.
		Assert.Equal((1 << 10) | (1 << 14), Layers.CreateInclusiveMask(new[] { Layers.terrain, Layers.trees }).value);
		Assert.Equal(~(1 << 12), Layers.CreateExclusiveMask(new[] { Layers.jeep }).value);
		Component[] places = { Host.Find("Orb 2").transform, Host.Find("Catcher").transform, Host.Find("Orb 0").transform };
		System.Array.Sort(places, new NameComparer());
		Assert.Equal(new[] { "Catcher", "Orb 0", "Orb 2" }, places.Select(c => c.name));

		YCar jeep = Play.Round();
		// The console is pointed at the log again once the round has started.
		System.Console.SetOut(log);
		GameObject catcher = Host.Find("Catcher"), crate = Host.Find("Crate"), wall = Host.Find("Rock Wall");
		TriggerTracker tracker = (TriggerTracker)catcher.GetComponent(typeof(TriggerTracker));
		// A crate and an orb enter the catcher's trigger in one frame, yet the tracker counts 1. A
		// second enter and an exit of the crate in a single frame leave it at 1.
		Host.Trigger(catcher, crate);
		Host.Trigger(catcher, Host.Find("Orb 1"));
		Host.Collide(crate, wall, 3);
		// The crate's hit on the wall is logged, and exactly one set of jeep hit particles
		// appears.
		Host.Collide(jeep.gameObject, wall, 8);
		Host.Step();
		Assert.Equal(1, tracker.GetCount());
		Assert.Contains("Crate reports collision with Rock Wall", log.ToString());
		Assert.Single(Play.All<ParticleEmitter>(), p => p.name == "Jeep Hit Particles(Clone)");
		Host.Trigger(catcher, crate);
		Host.TriggerExit(catcher, crate);
		Host.Step();
		Assert.Equal(1, tracker.GetCount());
		Host.Trigger(Host.Find("Orb 0"), jeep.gameObject);
		Host.Step();
		// Collecting orb 0 leaves one flash, which fades below 0.9 alpha within 0.2 s and is gone
		// within 1 s.
		FadeAndDelete flash = Play.All<FadeAndDelete>().Single();
		Assert.True(Play.Until(() => flash.renderer.material.color.a < 0.9f, 0.2f));
		Assert.True(Play.Until(() => !flash, 1));

		// Both score rows join position, type, variant, points and time with single asterisks,
		// writing 2 rather than 2.0.
		var logRow = new DataScoreLog { position = new Vector3(1.5f, 2, 3), type = "kill", variant = "car", points = 1000, time = 12.25f };
		Assert.Equal("1.5*2*3*kill*car*1000*12.25", logRow.GetString());
		var raptorRow = new DataRaptorScoreEvent { position = new Vector3(1.5f, -2, 3), type = "kill", variant = "car", points = 1000, time = 12.25f };
		Assert.Equal("1.5*-2*3*kill*car*1000*12.25", raptorRow.getString());
		System.Console.SetOut(console);
	}

	[Fact]
	public void Job25_TowChain () {
		YCar jeep = Play.Round();
		SmoothFollow follow = (SmoothFollow)Camera.main.GetComponent(typeof(SmoothFollow));
		TowEnd end = Play.Fire();
		// The fired end belongs to the jeep's TowChain, the deploy sound plays, and the camera
		// backs off past 7.9 within 4 s.
		Assert.Same(jeep.GetComponent(typeof(TowChain)), end.towChain);
		Assert.True(Play.Playing("chainDeploy"));
		Assert.True(Play.Until(() => follow.distance > 7.9f, 4));
		Host.Collide(end.gameObject, Play.Raptor().gameObject, 2);
		Assert.True(Play.Shows("Raptor Pickup!"));
		GameObject crate = Host.Find("Crate");
		Towable towable = (Towable)crate.GetComponent(typeof(Towable));
		Play.Hook(end, crate, towable);
		Host.SetAxis("Speed", 1);
		Host.Run(3);
		// After 3 s of towing, space throws the crate. The end leaves its chain, the crate records
		// the throw time and is off the chain.
		Host.PressKey("space");
		Host.Step();
		Assert.Null(end.towChain);
		Assert.Equal(Time.time, towable.thrownTime);
		Assert.False(towable.IsOnChain());
		Host.Run(0.5f);
		// Caught 0.5 s after the throw, the crate scores a throw, which must show within 10 s.
		Host.Trigger(Host.Find("Catcher"), crate);
		Assert.True(Play.Shows("m Throw!", 10));
	}
}

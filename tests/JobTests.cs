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
		string[] tips = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Data", "IntroTips.txt")).Split('\n');
		Assert.Contains("GOAL:", Host.ScreenText);
		Assert.Contains(tips, tip => Host.ScreenText.Contains("SUPER-HELPFUL TIP:\n" + tip + "\n"));
		Assert.True(Host.Click("How to Play"));
		Host.Step();
		Assert.Contains("[OK, Let's Play!]", Host.ScreenText);
		Assert.False(GameLevel.instance.gamePlaying);
		Assert.True(Host.Click("OK, Let's Play!"));
		Assert.True(GameLevel.instance.gamePlaying);

		Play.Load(skipIntro: true);
		Assert.True(GameLevel.instance.gamePlaying);
		Assert.DoesNotContain("[Play!]", Host.ScreenText);
	}

	[Fact]
	public void Job02_StartARound () {
		Play.Load();
		GameObject introCamera = GameLevel.instance.introCamera;
		Assert.Equal("Camera Position", introCamera.transform.parent.name);
		Assert.IsType<PteranodonController>(introCamera.transform.parent.parent.GetComponent(typeof(PteranodonController)));
		Assert.Null(Host.Find("Rock Wall").renderer);

		YCar jeep = Play.Round();
		Assert.False(GameLevel.instance.introCamera.active);
		Assert.True(GameLevel.instance.camera3D.active);
		Assert.Equal(300, GameLevel.instance.timeEnd - GameLevel.instance.timeStart, 3);
		Assert.Equal(0, ScoreKeeper.instance.scoresGame.total);
		Assert.Contains(GameObject.FindGameObjectsWithTag("spawnjeep"), spawn => Vector3.Distance(spawn.transform.position, jeep.transform.position) < 1);
		Assert.Contains(Play.All<BlobShadowFollow>(), shadow => shadow.target == jeep.transform);
		Assert.Same(jeep.transform, ((SmoothFollow)Camera.main.GetComponent(typeof(SmoothFollow))).target);
		Assert.True(Vector3.Distance(Camera.main.transform.position, jeep.transform.position) < 12);
		Assert.Same(jeep.transform, GameLevel.instance.mainRadar.centerTransform);
		Assert.Equal("carSpawn", GlobalSound.instance.audio.clip.name);
		Assert.True(GlobalSound.instance.audio.isPlaying);
	}

	[Fact]
	public void Job03_DriveTheJeep () {
		YCar jeep = Play.Round();
		Vector3 start = jeep.transform.position;
		Transform hand = ((Speedometer)GameLevel.instance.camera3D.GetComponent(typeof(Speedometer))).speedometerHand;
		Host.SetAxis("Speed", 1);
		Host.SetAxis("Steering", -1);
		Host.Run(0.5f);
		Assert.True(jeep.wheels.All(w => w.isGrounded()));
		Assert.True(Play.All<DirtParticleManager>().All(d => d.emitterA.emit));
		Assert.NotEmpty(Play.All<TireMark>());
		Assert.True(jeep.transform.Find("Driver").animation.IsPlaying("turnLeft"));
		Host.SetAxis("Steering", 0);
		Host.Run(2);
		Assert.True(jeep.motorSpeed > 20);
		Assert.True(jeep.transform.position.z - start.z > 20);
		Assert.True(jeep.audio.pitch > 1.3f);
		Assert.NotEqual(0, hand.localEulerAngles.x, 1);
		JeepSuspensionAnimator suspension = (JeepSuspensionAnimator)jeep.GetComponent(typeof(JeepSuspensionAnimator));
		Assert.Equal(Vector3.Lerp(jeep.scriptWheelFL.transform.position, jeep.scriptWheelFR.transform.position, 0.5f), suspension.frontAxle.position);
		BlobShadow shadow = Play.All<BlobShadow>().First(s => ((BlobShadowFollow)s.transform.parent.GetComponent(typeof(BlobShadowFollow))).target == jeep.transform);
		Vector3 corner = shadow.transform.TransformPoint(((MeshFilter)shadow.GetComponent(typeof(MeshFilter))).mesh.vertices[0]);
		Assert.Equal(Terrain.activeTerrain.SampleHeight(corner) + 0.05f, corner.y, 2);
	}

	[Fact]
	public void Job04_Boost () {
		YCar jeep = Play.Round();
		PowerupBoost boost = (PowerupBoost)jeep.GetComponent(typeof(PowerupBoost));
		Assert.True(Play.Playing("boostReady"));
		Host.PressKey("b");
		Host.Step();
		Assert.True(boost.boost);
		Assert.True(boost.flames.emit);
		Assert.True(Play.Playing("boostStart"));
		Host.Run(0.5f);
		Assert.True(jeep.rigidbody.velocity.z > 2);
		Host.Run(0.6f);
		Assert.False(boost.boost);
		Assert.False(boost.flames.emit);
		Host.PressKey("b");
		Host.Step();
		Assert.False(boost.boost);
		Host.Run(4);
		Assert.True(Play.Playing("boostReady"));
	}

	[Fact]
	public void Job05_RoundTimerAndGameOver () {
		YCar jeep = Play.Round(20);
		Assert.Matches(@"Time: 19\.\d\nScore:0", Host.ScreenText);
		Global.instance.isSandbox = true;
		Host.Step();
		Assert.Contains("Time: SANDBOX\nScore:0", Host.ScreenText);
		Global.instance.isSandbox = false;
		Assert.True(Play.Until(() => Play.Playing("gameEnd"), 20));
		Assert.True(Play.Until(() => !GameLevel.instance.gamePlaying, 2));
		Assert.False(GameLevel.instance.camera3D.active);
		Assert.Equal("(Sending scores to server...)", ((GameGUI)Play.All<GameGUI>()[0]).textRank);
		Renderer driver = jeep.transform.Find("Driver").renderer;
		Host.Run(1);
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
		YCar jeep = Play.Airborne();
		MoveTo moveTo = (MoveTo)Camera.main.GetComponent(typeof(MoveTo));
		Assert.True(Play.Until(() => moveTo.enabled && Time.timeScale < 0.9f, 1));
		Assert.False(((SmoothFollow)Camera.main.GetComponent(typeof(SmoothFollow))).enabled);
		Assert.True(Play.Shows("m Jump!", 6));
		Assert.True(RecordKeeper.instance.GetValue("Farthest Jump") > 32);
		Assert.False(moveTo.enabled);

		// The body turns over 400 degrees high in the air, then comes down on its wheels.
		jeep.rigidbody.isKinematic = true;
		Vector3 air = jeep.transform.position + Vector3.up * 20;
		for (int i = 0; i <= 40; i++) {
			jeep.transform.position = air;
			jeep.transform.rotation = Quaternion.Euler(0, 0, i * 10);
			Host.Step();
		}
		jeep.transform.rotation = Quaternion.identity;
		jeep.transform.position = new Vector3(air.x, Terrain.activeTerrain.SampleHeight(air) + 0.95f, air.z);
		Assert.True(Play.Shows("Super Roll!", 3));
	}

	[Fact]
	public void Job07_ScoringCore () {
		Play.Round();
		OldMessage.instance.Send("stunt", "StuntRotation", new MessageStuntRotation(200));
		Assert.True(Play.Shows("Barrel Roll!\n2,450 points!"));
		Assert.Contains("1x Stunt", Host.ScreenText);
		DataScores level = ScoreKeeper.instance.scoresLevel;
		Assert.Equal(2450, level.GetScoreForType("stunt"));
		Assert.Equal(2450, level.GetTotalSafe());
		ScoreDisplay row = level.GetTypesDisplay(0).displays.Single();
		Assert.Equal("Stunt: 2,450", row.name + ": " + row.score);
		Assert.Equal(new[] { "stunt", "180", "2450", "1" }, ((DataScoreEvent)level.scoreEvents[0]).ToString().Split("**").Skip(3).Take(4));
		ScoreKeeper.instance.GetComponent<DebugComboDisplay>().enabled = true;
		Host.Step();
		Assert.Matches(@"Stunt\n1\n1\.\d\ds", Host.ScreenText);
		Assert.True(Play.Until(() => ((ScoreCombo)ScoreKeeper.instance.GetCombo("stunt")).currentCombo == 0, 3));
	}

	[Fact]
	public void Job08_Records () {
		File.WriteAllText("profile.txt", "i\tTotal Raptor Kills\t7\nf\tFarthest Jump\t40.5\n");
		Play.Load(keepProfile: true);
		RecordKeeper records = RecordKeeper.instance;
		Assert.Equal("40.50m", records.Get("Farthest Jump").GetString(EnumRecordScope.Global));
		records.AddTo("Total Raptor Kills");
		Assert.Equal(new float[] { 1, 1, 8 }, records.Get("Total Raptor Kills").values);
		Assert.Equal(2, records.Save("Farthest Jump", 12.25f));
		Assert.Equal(3, records.Save("Farthest Jump", 45));
		new MessageNewLevel();
		Assert.Equal(new float[] { 0, 45, 45 }, records.Get("Farthest Jump").values);
		new MessageNewGame();
		Assert.Equal(new float[] { 0, 0, 45 }, records.Get("Farthest Jump").values);
		Assert.Contains("Farthest Jump{*}45.00m{*}45{|}", records.SerializeRecords(EnumRecordScope.Global));
		Assert.Contains("Total Raptor Kills{*}8{*}8{|}", records.SerializeRecords(EnumRecordScope.Global));
		Evvivan.instance.SaveProfile();
		Play.Load(keepProfile: true);
		Assert.Equal(8, RecordKeeper.instance.GetValue("Total Raptor Kills", EnumRecordScope.Global));
		Assert.Equal(45, RecordKeeper.instance.GetValue("Farthest Jump", EnumRecordScope.Global));
	}

	[Fact]
	public void Job09_RaptorHerd () {
		YCar jeep = Play.Round();
		Assert.True(Play.Until(() => Play.All<RaptorController>().Count(r => r.init) == 3, 3));
		RaptorController[] raptors = Play.All<RaptorController>();
		// The jeep, the catcher, the pteranodon and the raptors.
		Assert.Equal(6, Play.All<MeshRenderer>().Count(r => r.name == "Radar Blip(Clone)"));
		foreach (RaptorController raptor in raptors) {
			Assert.Equal(Terrain.activeTerrain.SampleHeight(raptor.transform.position), raptor.transform.position.y, 2);
			Assert.Contains(Play.All<BlobShadowFollow>(), shadow => shadow.target == raptor.transform);
		}
		Assert.Single(EnemyManager.instance.GetNeighbors(raptors[0]).Where(r => r != null));
		float before = raptors.Min(r => Vector3.Distance(r.transform.position, jeep.transform.position));
		Host.Run(3);
		Assert.True(raptors.Min(r => Vector3.Distance(r.transform.position, jeep.transform.position)) > before + 5);
		Assert.Contains(raptors, r => r.animation.IsPlaying("run"));

		jeep.transform.position = new Vector3(20, Level.terrainBase + 1, 390);
		Assert.True(Play.Until(() => raptors.All(r => !r.enabled && !r.gameObject.active), 3));
	}

	[Fact]
	public void Job10_RaptorKill () {
		YCar jeep = Play.Round();
		RaptorController raptor = Play.Raptor();
		Host.Step();
		Vector3 tail = raptor.transform.Find("Tail").localPosition;
		Vector3 place = raptor.transform.position;
		Host.Collide(jeep.gameObject, raptor.gameObject, 20);
		Host.Step();
		Assert.False(raptor);
		RaptorRagdoll ragdoll = Play.All<RaptorRagdoll>().Single();
		Assert.Equal(place, ragdoll.transform.position);
		Assert.True(Vector3.Distance(tail, ragdoll.transform.Find("Tail").localPosition) < 0.05f);
		Assert.True(Play.Until(() => Time.timeScale < 0.5f, 1));
		Assert.True(((MoveTo)Camera.main.GetComponent(typeof(MoveTo))).enabled);
		Assert.True(Play.Playing("enemyKilled"));
		Assert.Contains(Play.All<FeatherParticleCycles>(), feathers => feathers.transform.parent == ragdoll.transform);
		Assert.Contains(Play.All<BlobShadowFollow>(), shadow => shadow.target == ragdoll.transform);
		Assert.True(Play.Shows("Epic Roadkill!\n1,600 points!"));
		Assert.Equal(1, RecordKeeper.instance.GetValue("Total Raptor Kills"));
		Assert.True(Play.Until(() => jeep.transform.Find("Driver").animation.IsPlaying("victory"), 12));
		Assert.True(Play.Until(() => Time.timeScale > 0.99f, 5));
	}

	[Fact]
	public void Job11_FlyingRaptor () {
		YCar jeep = Play.Round();
		RaptorController raptor = Play.Raptor();
		jeep.rigidbody.velocity = jeep.transform.forward * 3;
		Host.ControllerHit(raptor.gameObject, jeep.gameObject);
		Assert.True(Play.Shows("Roadkill!\n800 points!", 2));
		Assert.Equal(1, Time.timeScale);
		Assert.True(Play.Shows("Flying Raptor!", 4));
		RaptorRagdoll ragdoll = Play.All<RaptorRagdoll>().Single();
		Assert.True(Play.Until(() => {
			Host.CollideStay(ragdoll.pieces[0].gameObject, Terrain.activeTerrain.gameObject);
			return RecordKeeper.instance.GetValue("Total Raptor Airtime") > 2;
		}, 1));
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
		for (int i = 0; i < 3; i++) {
			path.position += new Vector3(0, 0, 1);
			Host.Step();
		}
		Assert.All(ptero.pieces, piece => Assert.Equal(30, piece.velocity.z, 1));
		Host.Collide(jeep.gameObject, ptero.gameObject, 10);
		Host.Step();
		Assert.False(ptero);
		Assert.Single(Play.All<PteranodonRagdoll>());
		Assert.True(Play.Shows("Holy Pterosaur!"));
		Assert.Equal(1, RecordKeeper.instance.GetValue("Total Pteranodon Kills"));
	}
}

/*
 * Builds the whole level in one call to Load, in three phases that share the static managers list.
 * Prefabs come first and are activated at once. Then come the manager objects, which Manager<T>
 * records in that list, and then the map, cameras, the level object and its GUI, all still
 * inactive. The closing block activates the managers, then the orbs, radar, terrain and rock wall,
 * then every map root, and last the intro camera, level and GUI, and it clears the list. Combos,
 * Bonuses and Records build the score and record tables, and Heightmap and the map placements both
 * build on terrainBase.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The level, built as the engine's scene would build it: every object is made inactive, given its
/// components and inspector values, and then activated, so Awake sees those values. The prefabs are
/// assets and are only cloned. The art is blank: meshes, materials and clips are placeholders.
/// </summary>
public static class Level {
	/// <summary>
	/// Height of the flat ground in world units: Heightmap adds it to every sample, and the spawns,
	/// catcher, crate and landmarks are placed at this y so they sit on the plain.
	/// </summary>
	public const float terrainBase = 10;

	/// <summary>
	/// Every object here comes from Make and starts inactive, so nothing turns on until an explicit
	/// SetActiveRecursively call. Any field a component needs must be set before its root is
	/// activated. Program.Main calls this once, after Host.Reset.
	/// </summary>
	public static void Load () {
		// ---- prefabs ----
		Material blank = Blank("Blank");
		GameObject blip = Prefab("Radar Blip");
		Render(blip, blank);

		// Emitter returns the component itself, so these typed references go straight into
		// ParticleEmitter fields, and .gameObject gets back the root for activation.
		ParticleEmitter catcherParticles = Emitter(Prefab("Catcher Particles"));
		ParticleEmitter jeepHitParticles = Emitter(Prefab("Jeep Hit Particles"));
		ParticleEmitter flames = Emitter(Prefab("Boost Flames"));

		GameObject feathersObject = Prefab("Feathers");
		ParticleEmitter feathers = Emitter(feathersObject);
		// The feather prefab also gets a particle renderer with its own material and the
		// FeatherParticleCycles script; FeatherParticleManager is handed its emitter further down.
		feathersObject.AddComponent<ParticleRenderer>().material = Blank("Feather");
		feathersObject.AddComponent<FeatherParticleCycles>();

		GameObject orbCollect = Prefab("Orb Collect");
		Emitter(orbCollect);
		Render(orbCollect, Blank("Orb Flash"));
		// The flag is set on the prefab, so each clone of it carries the same value.
		orbCollect.AddComponent<FadeAndDelete>().useRealTime = true;

		GameObject dirt = Prefab("Dirt");
		// Dirt A and Dirt B are children of the prefab, so the single activation of Dirt below
		// turns them on too.
		DirtParticleManager dirtManager = dirt.AddComponent<DirtParticleManager>();
		dirtManager.emitterA = Emitter(Make("Dirt A", dirt.transform));
		dirtManager.emitterB = Emitter(Make("Dirt B", dirt.transform));

		GameObject tireMarkObject = Prefab("Tire Mark");
		tireMarkObject.AddComponent<MeshFilter>();
		Render(tireMarkObject, Blank("Tire Mark"));
		TireMark tireMark = tireMarkObject.AddComponent<TireMark>();
		// A mark 0.3 wide whose points have a life of 5 and a fadeout of 2; every wheel's
		// TireMarkManager is handed this one prefab.
		tireMark.trailWidth = 0.3f;
		tireMark.pointLife = 5;
		tireMark.fadeoutTime = 2;

		// The size becomes the x and z scale of the shadow's projector plane, so the jeep's plane
		// is 2.5 by 2.5 units and the raptor's is 1.2 by 1.2.
		BlobShadowFollow jeepShadow = Shadow("Jeep Shadow", 2.5f);
		BlobShadowFollow raptorShadow = Shadow("Raptor Shadow", 1.2f);
		// Ragdolls are built before the live prefabs because RaptorPrefab needs the ragdoll
		// reference. The jeep needs the flames, dirt and tire mark made above.
		RaptorRagdoll raptorRagdoll = RaptorRagdollPrefab(blank);
		RaptorController raptor = RaptorPrefab(raptorRagdoll, blank);
		PteranodonRagdoll pteranodonRagdoll = PteranodonRagdollPrefab(blank);
		YCar jeep = JeepPrefab(flames, dirt, tireMark, blank);
		// Only prefab roots are listed, and their children turn on with them. The jeep's loose
		// parts, tow end and tow link are separate roots, so JeepPrefab activates them itself.
		foreach (GameObject prefab in new GameObject[] { blip, catcherParticles.gameObject, jeepHitParticles.gameObject, flames.gameObject,
				feathersObject, orbCollect, dirt, tireMarkObject, jeepShadow.gameObject, raptorShadow.gameObject,
				raptorRagdoll.gameObject, raptor.gameObject, pteranodonRagdoll.gameObject, jeep.gameObject })
			prefab.SetActiveRecursively(true);

		// ---- the managers, each on its own object (messages go to every script on an object), in the
		// order their Awake and Start look each other up ----
		Manager<OldMessage>();
		Manager<Messenger>();
		Manager<Protected>();
		Manager<Global>().defaultSkin = new GUISkin();
		// GlobalGame.Awake only records the instance and logs when one already exists, so the
		// prefab links it holds must be filled in here, before the closing activation.
		GlobalGame globalGame = Manager<GlobalGame>();
		globalGame.prefabJeepNormal = jeep;
		globalGame.prefabRaptor1 = raptor;
		globalGame.prefabShadow = jeepShadow;
		globalGame.prefabShadowRaptor = raptorShadow;
		globalGame.materialCatcherDeath = Blank("Catcher Death");
		Manager<GlobalGUI>();
		Manager<GlobalTime>();
		Manager<SliderManager>();
		Manager<DebugWatch>();

		GlobalSound sound = Manager<GlobalSound>();
		GameObject soundObject = sound.gameObject;
		// FillClips gives each AudioClip[] field one 1.5 second clip. The three child sources and
		// the 0.5 second clip on the object's own AudioSource are separate from those arrays.
		FillClips(sound);
		sound.myAudioSource = Make("My Audio", soundObject.transform).AddComponent<AudioSource>();
		sound.chainDragLoop = Make("Chain Drag Loop", soundObject.transform).AddComponent<AudioSource>();
		sound.ambientLoop = Make("Ambient Loop", soundObject.transform).AddComponent<AudioSource>();
		soundObject.AddComponent<AudioSource>().clip = Clip("Global Sound", 0.5f);

		ScoreKeeper keeper = Manager<ScoreKeeper>();
		keeper.combos = Combos();
		keeper.bonuses = Bonuses();
		// Added disabled, so Unity skips its per-frame callbacks until something enables it.
		keeper.gameObject.AddComponent<DebugComboDisplay>().enabled = false;
		Manager<ScoreManager>();
		Manager<RecordKeeper>().records = Records();
		Manager<GlobalScore>();

		CarEventManager carEvents = Manager<CarEventManager>();
		carEvents.minHeightForJumpEvent = 5;
		carEvents.jumpTimeScale = 0.3f;
		Manager<ActiveManager>();
		Manager<EnemyManager>();
		Manager<FeatherParticleManager>().emitterPrefab = feathers;

		// Orbs is made with Make, not Manager, so it stays out of the managers list and is
		// activated later, with the radar, terrain and rock wall.
		GameObject orbs = Make("Orbs", null);
		OrbManager orbManager = orbs.AddComponent<OrbManager>();
		orbManager.collectedEmitter = Emitter(Make("Collected Orbs", orbs.transform));
		orbManager.collectibleEmitter = Emitter(Make("Collectible Orbs", orbs.transform));
		orbManager.collectParticles = orbCollect;

		// (-50, -50, -50) is below the ground and outside the map, which the terrain at the origin
		// spans from 0 to 400 on x and z.
		GameObject radarObject = Make("Radar", new Vector3(-50, -50, -50), null);
		RadarDisplay radar = radarObject.AddComponent<RadarDisplay>();
		radar.blipPrefab = blip;
		radarObject.AddComponent<RadarManager>();

		Manager<Evvivan>();
		Manager<EvvivanAchievements>();

		// ---- the map ----
		GameObject terrainObject = Make("Terrain", null);
		// Layers.terrain is one of the two layers in the mask the raptors get as obstacleTypes.
		terrainObject.layer = Layers.terrain;
		Terrain terrain = terrainObject.AddComponent<Terrain>();
		// The heights must be filled in before the orb loop below, which samples them to place
		// each orb.
		Heightmap(terrain.terrainData);
		terrainObject.AddComponent<Collider>();

		// The wall's mesh is a flat 1 by 1 Quad at (150, 10, 150), tagged worldcollide, and its
		// WorldCollision gets the jeep hit particles.
		GameObject rockWall = Make("Rock Wall", new Vector3(150, terrainBase, 150), null);
		rockWall.tag = "worldcollide";
		rockWall.AddComponent<MeshCollider>();
		rockWall.AddComponent<MeshFilter>().sharedMesh = Quad();
		Render(rockWall, blank);
		rockWall.AddComponent<WorldCollision>().jeepHitParticles = jeepHitParticles;

		// Each entry is a root that the map loop activates in the closing block. The two jeep
		// spawns stand 6 apart, one unit above the ground, and the crate is 10 from the catcher on
		// the ground plane: dx 8, dz 6.
		List<GameObject> map = new List<GameObject> {
			PlaceMarker("Jeep Spawn A", new Vector3(200, terrainBase + 1, 60), "spawnjeep"),
			PlaceMarker("Jeep Spawn B", new Vector3(194, terrainBase + 1, 60), "spawnjeep"),
			PlaceCatcher(new Vector3(260, terrainBase, 70), blank),
			PlaceCrate(new Vector3(252, terrainBase + 0.5f, 64), blank),
			PlaceRaptorSpawn(new Vector3(230, terrainBase, 110)),
			PlaceRaptorSpawn(new Vector3(170, terrainBase, 120)),
			PlaceRaptorSpawn(new Vector3(222, terrainBase, 100)),
			PlaceRaptorSpawn(new Vector3(60, terrainBase, 350)),
			PlacePteranodon(new Vector3(200, 60, 250), pteranodonRagdoll, blank),
			PlaceWaterfall(new Vector3(40, terrainBase, 380), blank),
			PlaceRuins(new Vector3(330, terrainBase, 330), blank),
			PlaceNest(new Vector3(380, terrainBase, 380), blank),
		};
		// The 100 orbs, on a 10 by 10 grid over the map, a metre above the ground.
		for (int id = 0; id < 100; id++) {
			// Example: id 37 gives x = 20 + 40 * 7 = 300 and z = 20 + 40 * 3 = 140, so the grid
			// covers 20 to 380 on both axes.
			Vector3 place = new Vector3(20 + 40 * (id % 10), 0, 20 + 40 * (id / 10));
			// Make put the terrain's root at the origin, so SampleHeight is already a world
			// height. At (300, 140) the ground is the plain at 10, so that orb sits at y 11.
			map.Add(PlaceOrb(id, place + Vector3.up * (terrain.SampleHeight(place) + 1)));
		}

		// ---- cameras, the level and its GUI ----
		GameObject introCamera = Make("Intro Camera", null);
		introCamera.AddComponent<Camera>();

		GameObject mainCamera = Make("Main Camera", new Vector3(200, 20, 40), null);
		// The camera starts at (200, 20, 40), 9 above the first jeep spawn at (200, 11, 60) and 20
		// back from it on z; RotateAround and MoveTo are added disabled.
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<SmoothFollow>();
		mainCamera.AddComponent<SmoothLookAt>();
		mainCamera.AddComponent<RotateAround>().enabled = false;
		mainCamera.AddComponent<MoveTo>().enabled = false;
		mainCamera.AddComponent<CubemapLightUpdater>();
		// Glow and the FPS counter are kept in locals because the two terrain components below are
		// wired to them.
		GlowEffect glow = mainCamera.AddComponent<GlowEffect>();
		FPSCounter fps = mainCamera.AddComponent<FPSCounter>();

		TerrainPerformanceStatic detail = terrainObject.AddComponent<TerrainPerformanceStatic>();
		detail.shaderDetectFragmentPrograms = Shader.Find("Detect Fragment Programs");
		detail.glowEffect = glow;
		TerrainPerformance performance = terrainObject.AddComponent<TerrainPerformance>();
		performance.fpscounter = fps;
		performance.terrain = terrain;
		performance.updateRate = 1;

		GameObject camera3D = Make("Camera3D", null);
		camera3D.AddComponent<Camera>();
		Speedometer speedometer = camera3D.AddComponent<Speedometer>();
		speedometer.speedometerHand = Make("Speedometer Hand", camera3D.transform).transform;
		// The hand's rotation range runs from -30 to 210, a 240 degree sweep, with a maxSpeed of
		// 100.
		speedometer.minRotation = -30;
		speedometer.maxRotation = 210;
		speedometer.maxSpeed = 100;

		GameObject levelObject = Make("Game Level", null);
		// Program.Main reads timeEnd and gamePlaying on this component to run the round out once
		// the input ends.
		GameLevel level = levelObject.AddComponent<GameLevel>();
		level.gameLength = 300;
		level.prefabCatcherParticles = catcherParticles;
		level.introCamera = introCamera;
		// Neither game camera is in any activation list at the end of Load; they are reached only
		// through gameCameras and camera3D.
		level.gameCameras = new GameObject[] { mainCamera, camera3D };
		level.camera3D = camera3D;
		levelObject.AddComponent<CameraManager>();
		levelObject.AddComponent<EventManager>();

		GameObject gui = Make("Game GUI", null);
		GameGUI gameGUI = gui.AddComponent<GameGUI>();
		// The intro text is read from Data/IntroTips.txt beside the executable. If that file is
		// missing, File.ReadAllText throws, and Load stops with the managers and map still
		// inactive.
		gameGUI.introText = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "IntroTips.txt")));
		gameGUI.styleSmall = new GUIStyle();
		gameGUI.howToPlay = Make("How To Play", gui.transform).AddComponent<GUITexture>();
		gameGUI.howToPlay.enabled = false;

		// ---- set it going; the game cameras wait for the round ----
		foreach (GameObject root in managers)
			root.SetActiveRecursively(true);
		// Clearing the static list leaves it empty, so a later Load activates only the managers it
		// makes itself.
		managers.Clear();
		// The objects outside the map list come next, then the map roots, and the intro camera,
		// level and GUI last.
		foreach (GameObject root in new GameObject[] { orbs, radarObject, terrainObject, rockWall })
			root.SetActiveRecursively(true);
		foreach (GameObject root in map)
			root.SetActiveRecursively(true);
		foreach (GameObject root in new GameObject[] { introCamera, levelObject, gui })
			root.SetActiveRecursively(true);
	}

	// ---- the data ----
	static ScoreCombo[] Combos () {
		// The three arrays are read by the same index, so index 2 is type "capture", name "Export"
		// and yellow. The length of types sets the count (6); a shorter names or colors array
		// would make the loop throw IndexOutOfRangeException.
		string[] types = { "stunt", "kill", "capture", "damage", "orb", "pickup" };
		string[] names = { "Stunt", "Kill", "Export", "Damage", "Orb", "Pickup" };
		Color[] colors = { Color.blue, Color.red, Color.yellow, Color.yellow, Color.yellow, Color.white };
		ScoreCombo[] combos = new ScoreCombo[types.Length];
		for (int i = 0; i < types.Length; i++) {
			combos[i] = new ScoreCombo();
			combos[i].type = types[i];
			combos[i].name = names[i];
			combos[i].color = colors[i];
		}
		return combos;
	}

	static DataScoreBonus[] Bonuses () {
		// Each row holds a key, points, a display name and a description. The points must be int
		// literals, because the (int) cast below unboxes, and a boxed double or long would throw
		// InvalidCastException.
		object[,] table = {
			{ "pacifism", 50000, "Pacifism", "No kills and 200k score" },
			{ "extinction", 15000, "Extinction Attempt", "More than 10 raptor kills" },
			{ "elite-stunter", 50000, "Elite Stunter", "Scored 250k from stunts" },
			{ "stunter", 15000, "Stunter", "Scored 100k from stunts" },
			{ "elite-killer", 50000, "Elite Killer", "Scored 75k from kills" },
			{ "killer", 15000, "Killer", "Scored 20k from kills" },
			{ "elite-exporter", 50000, "Elite Exporter", "Exports total 200k" },
			{ "exporter", 15000, "Pro Exporter", "Exports total 35k" },
			{ "elite-collector", 30000, "Elite Collector", "Collected 20+ orbs" },
			{ "collector", 5000, "Orb Collector", "Collected 10+ orbs" },
			{ "careful-driving", 100000, "Careful Driving", "Jeep intact and over 100k points" },
			{ "pity", 50, "A for Effort", "It's a pity grade" },
		};
		// GetLength(0) counts rows, so there is one bonus per row, 12 here.
		DataScoreBonus[] bonuses = new DataScoreBonus[table.GetLength(0)];
		for (int i = 0; i < bonuses.Length; i++) {
			bonuses[i] = new DataScoreBonus();
			bonuses[i].name = (string)table[i, 0];
			bonuses[i].points = (int)table[i, 1];
			bonuses[i].display = (string)table[i, 2];
			bonuses[i].description = (string)table[i, 3];
		}
		return bonuses;
	}

	static DataRecord[] Records () {
		// Each row holds a name and its EnumRecordType. The cast below unboxes the enum, so the
		// second column must hold exactly that type.
		object[,] table = {
			{ "Total Raptor Kills", EnumRecordType.Int },
			{ "Total Pteranodon Kills", EnumRecordType.Int },
			{ "Total Raptors Caught", EnumRecordType.Int },
			{ "Total Pteranodons Caught", EnumRecordType.Int },
			{ "Total Crates Caught", EnumRecordType.Int },
			{ "Orbs Picked Up", EnumRecordType.Int },
			{ "High Scoring Games", EnumRecordType.Int },
			{ "Total Raptor Airtime", EnumRecordType.Time },
			{ "Total Jeep Airtime", EnumRecordType.Time },
			{ "Longest Airtime", EnumRecordType.Time },
			{ "Longest 2-Wheel", EnumRecordType.Time },
			{ "Total Jump Distance", EnumRecordType.Distance },
			{ "Farthest Jump", EnumRecordType.Distance },
			{ "Farthest Jumpkill", EnumRecordType.Distance },
			{ "Farthest Toss", EnumRecordType.Distance },
		};
		DataRecord[] records = new DataRecord[table.GetLength(0)];
		for (int i = 0; i < records.Length; i++) {
			records[i] = new DataRecord();
			records[i].name = (string)table[i, 0];
			records[i].type = (EnumRecordType)table[i, 1];
		}
		return records;
	}

	// A flat plain with a ramp that ends in a drop, and a hill in the north-west. A kicker stands on
	// the ramp's lip east of x = 197: a jeep that takes off astride its edge leaves with one side
	// thrown up and rolls in the air.
	static void Heightmap (TerrainData data) {
		// 201 samples over 400 units puts a sample every 2 units, which is why each index is
		// doubled into wx and wz.
		data.heightmapResolution = 201;
		data.size = new Vector3(400, 100, 400);
		float[,] heights = new float[201, 201];
		for (int z = 0; z < 201; z++) {
			for (int x = 0; x < 201; x++) {
				float wx = x * 2, wz = z * 2;
				float h = terrainBase;
				// The ramp spans x 180 to 220 and rises 6 from z 150 to z 180. At wz 170 it adds 6
				// * 20 / 30 = 4, so the ground there is at 14.
				if (wx >= 180 && wx <= 220 && wz >= 150 && wz <= 180)
					h += 6 * (wz - 150) / 30;
				// Only the single row at wz 180 gets the extra 4. The lip is therefore 20 high at
				// wx 198 but 16 at wx 196, and the next row, wz 182, falls back to 10.
				if (wx >= 198 && wx <= 220 && wz == 180)
					h += 4;
				// A cone of radius 50 around (80, 300) adds 15 at its centre, 7.5 at distance 25,
				// and nothing from 50 outward.
				float hill = Vector3.Distance(new Vector3(wx, 0, wz), new Vector3(80, 0, 300));
				if (hill < 50)
					h += 15 * (1 - hill / 50);
				// Heights are stored as fractions of size.y (100) and indexed [z, x], so the plain
				// at 10 becomes 0.1.
				heights[z, x] = h / data.size.y;
			}
		}
		data.SetHeights(0, 0, heights);
	}

	// ---- the prefabs ----
	static YCar JeepPrefab (ParticleEmitter flames, GameObject dirt, TireMark tireMark, Material blank) {
		GameObject root = Prefab("Jeep");
		Rigidbody body = root.AddComponent<Rigidbody>();
		body.mass = 1000;
		// Mass 1000 with a fixed inertia tensor, and the centre of mass 0.2 below the root.
		body.inertiaTensor = new Vector3(1500, 1700, 550);
		body.angularDrag = 0.5f;
		body.centerOfMass = new Vector3(0, -0.2f, 0);
		root.AddComponent<Collider>();
		Render(root, blank);
		YCar car = root.AddComponent<YCar>();

		string[] wheelNames = { "Wheel FL", "Wheel FR", "Wheel RL", "Wheel RR" };
		// Make with a position sets the world position; the jeep root sits at the origin, so these
		// act as local offsets. The order FL, FR, RL, RR is the index order used for the
		// scriptWheel fields, the dirt particles and the suspension targets.
		Vector3[] wheelPlaces = { new Vector3(-0.9f, -0.4f, 1.4f), new Vector3(0.9f, -0.4f, 1.4f), new Vector3(-0.9f, -0.4f, -1.4f), new Vector3(0.9f, -0.4f, -1.4f) };
		YWheel[] wheels = new YWheel[4];
		for (int i = 0; i < 4; i++) {
			GameObject wheel = Make(wheelNames[i], wheelPlaces[i], root.transform);
			wheels[i] = wheel.AddComponent<YWheel>();
			TireMarkManager marks = wheel.AddComponent<TireMarkManager>();
			marks.tireMarkPrefab = tireMark;
			marks.timeIncrement = 0.1f;
		}
		car.wheels = wheels;
		car.scriptWheelFL = wheels[0];
		car.scriptWheelFR = wheels[1];
		car.scriptWheelRL = wheels[2];
		car.scriptWheelRR = wheels[3];

		root.AddComponent<RadarObject>().blipMaterial = Blank("Blip Jeep");

		// The parts that break loose, each with the hinged copy that replaces it.
		string[] parts = { "Left Door", "Right Door", "Hood", "Windshield", "Spare Tire" };
		// Index i of parts, doors and damageDoors describes one part, and leftSide, rightSide and
		// front name parts by that index.
		JeepDamage damage = root.AddComponent<JeepDamage>();
		damage.doors = new Transform[parts.Length];
		damage.damageDoors = new HingeJoint[parts.Length];
		for (int i = 0; i < parts.Length; i++) {
			damage.doors[i] = Make(parts[i], new Vector3(0, 0.3f, 0), root.transform).transform;
			Render(damage.doors[i].gameObject, blank);
			GameObject loose = Prefab(parts[i] + " Loose");
			loose.AddComponent<Rigidbody>();
			loose.AddComponent<Collider>();
			Render(loose, blank);
			damage.damageDoors[i] = loose.AddComponent<HingeJoint>();
			// Each loose copy is its own prefab root and is missing from the activation list in
			// Load, so it is activated here.
			loose.SetActiveRecursively(true);
		}
		damage.names = parts;
		// leftSide {4, 0} is the Spare Tire and Left Door, rightSide {1} the Right Door, and front
		// {3, 2} the Windshield and Hood. Reordering parts changes what these indices point at.
		damage.leftSide = new int[] { 4, 0 };
		damage.rightSide = new int[] { 1 };
		damage.front = new int[] { 3, 2 };
		// The two side colliders sit one unit out on x, and the bumper sits 2.2 ahead.
		Make("Damage Left", new Vector3(-1, 0, 0), root.transform).AddComponent<Collider>();
		Make("Damage Right", new Vector3(1, 0, 0), root.transform).AddComponent<Collider>();
		Make("Bumper", new Vector3(0, 0, 2.2f), root.transform).AddComponent<Collider>();

		PowerupBoost boost = root.AddComponent<PowerupBoost>();
		boost.attach = Make("Boost Attach", new Vector3(0, 0, -2.2f), root.transform).transform;
		boost.prefabFlames = flames;

		// The tow chain fires from the rear; its end and links are assets it clones.
		TowChain chain = root.AddComponent<TowChain>();
		// The tow attach point is 2.4 behind the root and 0.3 up, just past the boost attach at
		// 2.2.
		chain.attach = Make("Tow Attach", new Vector3(0, 0.3f, -2.4f), root.transform).transform;
		GameObject end = Prefab("Tow End");
		end.AddComponent<Rigidbody>();
		end.AddComponent<Collider>();
		Render(end, blank);
		chain.prefabEnd = end.AddComponent<TowEnd>();
		GameObject link = Prefab("Tow Link");
		// The end gets a free Rigidbody, and each link's body is kinematic.
		link.AddComponent<Rigidbody>().isKinematic = true;
		link.AddComponent<Collider>();
		Render(link, blank);
		chain.prefabPiece = link.AddComponent<TowPiece>();
		// Like the loose parts, these are separate prefab roots, so they are activated here.
		end.SetActiveRecursively(true);
		link.SetActiveRecursively(true);

		root.AddComponent<AudioSource>().clip = Clip("Engine", 2);
		EngineSound engine = root.AddComponent<EngineSound>();
		// The root's AudioSource already holds a 2 second engine clip; FillClips fills only
		// EngineSound's clip arrays.
		FillClips(engine);
		engine.dirtSound = Make("Dirt Sound", root.transform).AddComponent<AudioSource>();
		engine.dirtLoop = Make("Dirt Loop", root.transform).AddComponent<AudioSource>();

		DirtParticleInstantiate dirtParticles = root.AddComponent<DirtParticleInstantiate>();
		dirtParticles.wheelFL = wheels[0];
		dirtParticles.wheelFR = wheels[1];
		dirtParticles.wheelRL = wheels[2];
		dirtParticles.wheelRR = wheels[3];
		dirtParticles.particlePrefab = dirt;

		// Every part the suspension animator moves is its own transform; the wheel targets and the
		// steering source are the physics wheels.
		JeepSuspensionAnimator suspension = root.AddComponent<JeepSuspensionAnimator>();
		Transform frame = Make("Suspension", root.transform).transform;
		int n = 0;
		// GetFields with no flags returns public fields only, and each field typed Transform gets
		// a new child under Suspension, named after the field. The counter spreads them out: n = 0
		// gives (-1, 0, -2) and n = 7 gives (0, 0.7, 0). GetFields promises no order, so which
		// field lands where may vary.
		foreach (FieldInfo field in typeof(JeepSuspensionAnimator).GetFields()) {
			if (field.FieldType != typeof(Transform)) continue;
			field.SetValue(suspension, Make(field.Name, new Vector3(n % 3 - 1, 0.1f * n, n % 5 - 2), frame).transform);
			n++;
		}
		// These five assignments replace the references the loop set for the same fields; the
		// children made for them stay under Suspension.
		suspension.frontLeftWheelTarget = wheels[0].transform;
		suspension.frontRightWheelTarget = wheels[1].transform;
		suspension.rearLeftWheelTarget = wheels[2].transform;
		suspension.rearRightWheelTarget = wheels[3].transform;
		suspension.physicsWheel = wheels[0].transform;

		GameObject driver = Make("Driver", new Vector3(-0.4f, 0.6f, 0), root.transform);
		Render(driver, Blank("Driver"));
		Animated(driver, "victory", "turnLeft", "turnRight", "reverse", "idle");
		driver.AddComponent<DriverAnimator>();
		driver.AddComponent<DriverGameOver>();

		// includeInactive must be true, because everything under the root is still inactive and
		// would otherwise be skipped. This runs last so every part made above gets Layers.jeep; a
		// part added after it would not.
		foreach (Transform part in root.GetComponentsInChildren(typeof(Transform), true))
			part.gameObject.layer = Layers.jeep;
		return car;
	}

	/// <summary>
	/// The live raptor and its ragdoll share this array, so both build bones with the same names at
	/// the same offsets: i = 0 (Head) at (0, 0.5, 0.6), i = 4 (Leg R) at (0, 1.3, -0.6).
	/// </summary>
	static string[] raptorBones = { "Head", "Body", "Tail", "Leg L", "Leg R" };

	static RaptorController RaptorPrefab (RaptorRagdoll ragdoll, Material blank) {
		GameObject root = Prefab("Raptor");
		root.AddComponent<CharacterController>();
		Animated(root, "walk", "run", "idle", "lean_left", "lean_right");
		RaptorController raptor = root.AddComponent<RaptorController>();
		raptor.ragdollPrefab = ragdoll;
		// The mask includes only the terrain and trees layers.
		raptor.obstacleTypes = Layers.CreateInclusiveMask(new int[] { Layers.terrain, Layers.trees });
		root.AddComponent<Catchable>().objectName = "Raptor";
		root.AddComponent<RadarObject>().blipMaterial = Blank("Blip Raptor");
		for (int i = 0; i < raptorBones.Length; i++) {
			GameObject bone = Make(raptorBones[i], new Vector3(0, 0.5f + 0.2f * i, 0.3f * (2 - i)), root.transform);
			// The live bones are kinematic; the ragdoll's bones of the same names get free bodies.
			bone.AddComponent<Rigidbody>().isKinematic = true;
			bone.AddComponent<Collider>();
			Render(bone, blank);
			bone.AddComponent<RaptorPiece>();
		}
		return raptor;
	}

	static RaptorRagdoll RaptorRagdollPrefab (Material blank) {
		GameObject root = Prefab("Raptor Ragdoll");
		RaptorRagdoll ragdoll = root.AddComponent<RaptorRagdoll>();
		ragdoll.ragdollRoot = Make("Ragdoll Root", root.transform).transform;
		root.AddComponent<Catchable>().objectName = "Raptor";
		root.AddComponent<RaptorAirTracker>();
		root.AddComponent<RadarObject>().blipMaterial = Blank("Blip Dead Raptor");
		for (int i = 0; i < raptorBones.Length; i++) {
			GameObject bone = Make(raptorBones[i], new Vector3(0, 0.5f + 0.2f * i, 0.3f * (2 - i)), root.transform);
			bone.AddComponent<Rigidbody>();
			bone.AddComponent<Collider>();
			Render(bone, blank);
		}
		return ragdoll;
	}

	/// <summary>
	/// Shared the same way: bone i sits at x 1.5 * (i - 2) and z 0.5 * i, so Body is at (-3, 0, 0)
	/// and Wing R at (1.5, 0, 1.5).
	/// </summary>
	static string[] pteranodonBones = { "Body", "Head", "Wing L", "Wing R" };

	static PteranodonRagdoll PteranodonRagdollPrefab (Material blank) {
		GameObject root = Prefab("Pteranodon Ragdoll");
		PteranodonRagdoll ragdoll = root.AddComponent<PteranodonRagdoll>();
		ragdoll.ragdollRoot = Make("Ragdoll Root", root.transform).transform;
		root.AddComponent<RadarObject>().blipMaterial = Blank("Blip Dead Pteranodon");
		for (int i = 0; i < pteranodonBones.Length; i++) {
			// The ragdoll root is at the origin, so the offsets alone place the bones.
			GameObject bone = Make(pteranodonBones[i], new Vector3(1.5f * (i - 2), 0, 0.5f * i), root.transform);
			bone.AddComponent<Rigidbody>();
			bone.AddComponent<Collider>();
			Render(bone, blank);
		}
		return ragdoll;
	}

	// A blob shadow: the projector looks down on it, and the shadow mesh lays the projector plane's
	// corners on the ground.
	static BlobShadowFollow Shadow (string name, float size) {
		GameObject root = Prefab(name);
		BlobShadowFollow follow = root.AddComponent<BlobShadowFollow>();
		follow.zeroXRotation = true;
		follow.zeroZRotation = true;
		follow.reference = Make("Reference", root.transform).transform;
		// The plane hangs under the reference, and only its x and z scale take the size.
		GameObject plane = Make("Projector Plane", follow.reference);
		plane.transform.localScale = new Vector3(size, 1, size);
		plane.AddComponent<MeshFilter>().sharedMesh = Quad();
		GameObject blob = Make("Shadow", root.transform);
		blob.AddComponent<MeshFilter>().sharedMesh = Quad();
		Render(blob, Blank("Shadow"));
		BlobShadow shadow = blob.AddComponent<BlobShadow>();
		// The blob's own quad and material are separate from the plane it is handed as projPlane;
		// groundOffset is 0.05.
		shadow.projPlane = plane;
		shadow.groundOffset = 0.05f;
		GameObject projector = Make("Projector", root.transform);
		follow.projector = projector.transform;
		projector.AddComponent<Projector>();
		// The projector is a child of the root, and its ProjectorFollow targets the root.
		projector.AddComponent<ProjectorFollow>().target = root.transform;
		projector.AddComponent<BlobShadowLayers>();
		return follow;
	}

	// ---- the map's objects ----
	static GameObject PlaceMarker (string name, Vector3 position, string tag) {
		GameObject marker = Make(name, position, null);
		marker.tag = tag;
		return marker;
	}

	static GameObject PlaceCatcher (Vector3 position, Material blank) {
		GameObject catcherObject = Make("Catcher", position, null);
		catcherObject.AddComponent<Collider>().isTrigger = true;
		Catcher catcher = catcherObject.AddComponent<Catcher>();
		// The float target sits 15 above the catcher, whose collider is a trigger.
		catcher.floatTarget = Make("Float Target", position + new Vector3(0, 15, 0), catcherObject.transform).transform;
		catcherObject.AddComponent<RadarObject>().blipMaterial = Blank("Blip Catcher");
		catcherObject.AddComponent<TriggerTracker>();
		Render(catcherObject, blank);
		return catcherObject;
	}

	static GameObject PlaceCrate (Vector3 position, Material blank) {
		GameObject crate = Make("Crate", position, null);
		crate.AddComponent<Rigidbody>();
		crate.AddComponent<Collider>();
		Render(crate, blank);
		Catchable catchable = crate.AddComponent<Catchable>();
		catchable.objectName = "Crate";
		catchable.objectScore = 5000;
		crate.AddComponent<DebugCollisionReporter>();
		// TowableChild is added first, then Towable, and both live on the crate.
		crate.AddComponent<TowableChild>().towable = crate.AddComponent<Towable>();
		return crate;
	}

	static GameObject PlaceOrb (int id, Vector3 position) {
		GameObject orb = Make("Orb " + id, position, null);
		orb.AddComponent<Collider>().isTrigger = true;
		// The id matches the grid index that chose this orb's place.
		orb.AddComponent<CollectibleOrb>().id = id;
		return orb;
	}

	static GameObject PlaceRaptorSpawn (Vector3 position) {
		GameObject spawn = Make("Raptor Spawn", position, null);
		spawn.AddComponent<RaptorSpawnSingle>();
		return spawn;
	}

	static GameObject PlacePteranodon (Vector3 position, PteranodonRagdoll ragdoll, Material blank) {
		GameObject pathNode = Make("Pteranodon Path", position, null);
		// The bird is a child of its path node at the same spot. Returning the node makes it the
		// map root, so the bird and its bones turn on with it.
		GameObject root = Make("Pteranodon", position, pathNode.transform);
		Animated(root, "glide", "flap");
		root.AddComponent<Collider>();
		root.AddComponent<Catchable>().objectName = "Pteranodon";
		root.AddComponent<RadarObject>().blipMaterial = Blank("Blip Pteranodon");
		root.AddComponent<PteranodonAnimator>().pathNode = pathNode.transform;
		root.AddComponent<PteranodonController>().ragdollPrefab = ragdoll;
		// The camera position is 2 up from the bird and 6 back on z.
		Make("Camera Position", position + new Vector3(0, 2, -6), root.transform);
		for (int i = 0; i < pteranodonBones.Length; i++) {
			// Make sets world positions and this root is not at the origin, so each bone adds the
			// bird's position to the offsets the ragdoll uses alone.
			GameObject bone = Make(pteranodonBones[i], position + new Vector3(1.5f * (i - 2), 0, 0.5f * i), root.transform);
			bone.AddComponent<Rigidbody>().isKinematic = true;
			bone.AddComponent<Collider>();
			Render(bone, blank);
			bone.AddComponent<PteranodonPiece>();
		}
		return pathNode;
	}

	static GameObject PlaceWaterfall (Vector3 position, Material blank) {
		GameObject waterfall = Make("Waterfall", position, null);
		Render(waterfall, blank);
		AudioSource splash = waterfall.AddComponent<AudioSource>();
		splash.clip = Clip("Waterfall", 4);
		// ProximityEnabler is handed the waterfall's splash source, with its 4 second clip.
		waterfall.AddComponent<ProximityEnabler>().componentsToEnable = new Behaviour[] { splash };
		return waterfall;
	}

	static GameObject PlaceRuins (Vector3 position, Material blank) {
		GameObject ruins = Make("Ruins", position, null);
		GameObject stones = Make("Ruins Stones", position, ruins.transform);
		Render(stones, blank);
		// The stones are a child of the ruins and are listed for ProximityGameObject; the nest's
		// eggs below are a child under ProximityHierarchy.
		ruins.AddComponent<ProximityGameObject>().gameObjectsToEnable = new GameObject[] { stones };
		return ruins;
	}

	static GameObject PlaceNest (Vector3 position, Material blank) {
		GameObject nest = Make("Nest", position, null);
		nest.AddComponent<ProximityHierarchy>();
		Render(Make("Nest Eggs", position, nest.transform), blank);
		return nest;
	}

	// ---- placeholders and building blocks ----
	static List<GameObject> managers = new List<GameObject>();

	/// <summary>
	/// Each manager gets an object of its own, named after its type. Listing it in managers is the
	/// only way it is activated, first of all, in the closing block.
	/// </summary>
	static T Manager<T> () where T : Component {
		GameObject go = Make(typeof(T).Name, null);
		managers.Add(go);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The parent is set before the local position is zeroed, so a child lands on its parent's
	/// origin and a root lands on the world origin.
	/// </summary>
	static GameObject Make (string name, Transform parent) {
		GameObject go = new GameObject(name);
		go.active = false;
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static GameObject Make (string name, Vector3 position, Transform parent) {
		GameObject go = Make(name, parent);
		// This sets the world position, not one relative to the parent.
		go.transform.position = position;
		return go;
	}

	static GameObject Prefab (string name) {
		GameObject go = Make(name, null);
		// Each prefab root is registered with Host through MarkPrefab before anything is added to
		// it.
		Host.MarkPrefab(go);
		return go;
	}

	static Material Blank (string name) {
		Material material = new Material();
		material.name = name;
		return material;
	}

	static AudioClip Clip (string name, float length) {
		AudioClip clip = new AudioClip();
		clip.name = name;
		clip.length = length;
		return clip;
	}

	// Gives every AudioClip[] field of a sound script one blank clip named after the field.
	static void FillClips (MonoBehaviour script) {
		// The type must be exactly AudioClip[]. Each match is overwritten with a one-element array
		// holding a 1.5 second clip.
		foreach (FieldInfo field in script.GetType().GetFields())
			if (field.FieldType == typeof(AudioClip[]))
				field.SetValue(script, new AudioClip[] { Clip(field.Name, 1.5f) });
	}

	static void Animated (GameObject go, params string[] clips) {
		Animation animation = go.AddComponent<Animation>();
		// Each name becomes a clip of length 1, added to the Animation under that same name.
		foreach (string name in clips) {
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			clip.length = 1;
			animation.AddClip(clip, name);
		}
	}

	static ParticleEmitter Emitter (GameObject go) {
		return go.AddComponent<ParticleEmitter>();
	}

	static void Render (GameObject go, Material material) {
		go.AddComponent<MeshRenderer>().material = material;
	}

	static Mesh Quad () {
		Mesh mesh = new Mesh();
		// A 1 by 1 square on the XZ plane, centred on the origin. Both triangles wind clockwise as
		// seen from above, so with Unity's clockwise front faces it faces up.
		mesh.vertices = new Vector3[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(0.5f, 0, -0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f) };
		mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		return mesh;
	}
}

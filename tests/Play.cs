using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's singletons are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A test of the game fails on any exception a script threw while the frames ran, as the engine's
/// console would show it.
/// </summary>
public abstract class GameTest : IDisposable {
	public void Dispose () {
		Assert.Empty(Host.Exceptions);
	}
}

/// <summary>
/// What the tests share: the level loaded through the project's own start, as the example host loads
/// it, and frames run until something shows.
/// </summary>
static class Play {
	public static void Load (bool keepProfile = false, bool skipIntro = false, Action beforeStart = null) {
		Host.Reset();
		if (!keepProfile) File.Delete("profile.txt");
		GlobalGame.skipIntro = skipIntro;
		EvvivanServer.reachable = true;
		Level.Load();
		if (beforeStart != null) beforeStart();
		Host.Step();
	}

	// A round started from the title screen, with the jeep on the map.
	public static YCar Round (float gameLength = 300, bool keepProfile = false, Action beforeStart = null) {
		Load(keepProfile, false, beforeStart);
		GameLevel.instance.gameLength = gameLength;
		Assert.True(Host.Click("Play!"));
		Assert.True(Until(() => GameLevel.instance.playerCar != null, 1));
		// A kill by the jeep in the first quarter second of the game would read a jump that never
		// happened; a player is never that quick.
		Host.Run(0.3f);
		return GameLevel.instance.playerCar;
	}

	public static bool Until (Func<bool> done, float seconds) {
		for (float t = 0; t < seconds && !done(); t += Host.FrameTime) Host.Step();
		return done();
	}

	public static bool Shows (string text, float seconds = 6) {
		return Until(() => Host.ScreenText.Contains(text), seconds);
	}

	public static T[] All<T> () where T : Component {
		return (T[])UnityEngine.Object.FindObjectsOfType(typeof(T));
	}

	// The one-shot sounds playing now, by clip name.
	public static bool Playing (string clip) {
		return All<AudioSource>().Any(s => s.isPlaying && s.clip.name == clip);
	}

	// Fires the jeep's tow chain with "space" and returns its end.
	public static TowEnd Fire () {
		Host.PressKey("space");
		Host.Step();
		return All<TowEnd>().Single(e => e.towChain);
	}

	// A slow touch of the end hooks the towable a frame later.
	public static void Hook (TowEnd end, GameObject touched, Towable towable) {
		Host.Collide(end.gameObject, touched, 1);
		Assert.True(Until(() => towable.connected == end, 1));
	}

	public static RaptorController Raptor () {
		Assert.True(Until(() => All<RaptorController>().Any(r => r.init), 3));
		return All<RaptorController>().First(r => r.init);
	}

	// Drives full speed at the ramp and waits until the jeep is in the air. The game allows no jump
	// event in its first ten seconds, so the jeep waits a little before it goes.
	public static YCar Airborne () {
		YCar jeep = Round();
		Host.Run(6);
		Host.SetAxis("Speed", 1);
		Assert.True(Until(() => jeep.wheels.All(w => !w.isGrounded()) && jeep.transform.position.z > 150, 12));
		return jeep;
	}
}

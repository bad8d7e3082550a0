/*
 * Shows each collectible orb as one particle and stores which orbs are collected in the profile as
 * a string. Start waits a frame, finds the orbs, loads the string and emits each orb from the
 * collected or the uncollected emitter. CollectOrb hides that particle and plays the effects, and
 * SaveProfile writes the string back. Orb ids index the string, so they must be unique and below
 * the orb count.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class OrbManager : MonoBehaviour {
	public float orbSize = 1;
	public float orbLife = 600;
	public ParticleEmitter collectedEmitter;
	public ParticleEmitter collectibleEmitter;
	public GameObject collectParticles;

	private CollectibleOrb[] orbs;

	public static OrbManager instance;

	public void  Awake (){
		if (instance != null)
		Debug.Log ("Error:  Already an instance of a manager. There can be only one.");
		instance = this;
	}

	// Use this for initialization
	public IEnumerator Start (){
		OldMessage.instance.Listen ("profile", gameObject);
		yield return null;

		orbs = FindObjectsOfType(typeof(CollectibleOrb)) as CollectibleOrb[];
		DisplayOrbs();
		yield break; // stop coroutine
	}

	public void  SaveProfile ( EvvivanProfile profile  ){
		profile.SetString("orbs", SaveCollectedOrbs());
	}

	public void  DisplayOrbs (){
		String str = Evvivan.instance.profile.GetString("orbs", String.Empty);
		GetCollectedOrbs(str);

		int collected = 0;
		int uncollected = 0;
		foreach (CollectibleOrb orb in orbs)
		if (orb.collected){
			collectedEmitter.Emit(orb.transformC.position, Vector3.zero, orbSize, orbLife, Color.white);
			// particleID is an index into whichever emitter drew the orb, so each emitter numbers
			// its own orbs from zero.
			orb.particleID = collected;
			collected++;
		}else{
			collectibleEmitter.Emit(orb.transformC.position, Vector3.zero, orbSize, orbLife, Color.white);
			orb.particleID = uncollected;
			uncollected++;
		}
	}

	public IEnumerator  CollectOrb ( CollectibleOrb orb  ){

		OldMessage.instance.Send( "orbs", "MessageOrbCollected", orb );

		Particle[] particles = null;
		// Collect starts this coroutine before it sets collected, so the flag still reflects the
		// saved state and picks the emitter that drew the orb.
		if (orb.collected){
			particles = collectedEmitter.particles;
			// The particle is hidden by moving it 20 units below the origin, and the edited array
			// is then assigned back to the emitter.
			particles[orb.particleID].position = -20 * Vector3.up;
			collectedEmitter.particles = particles;
		}else{
			particles = collectibleEmitter.particles;
			particles[orb.particleID].position = -20 * Vector3.up;
			collectibleEmitter.particles = particles;
		}

		Instantiate(collectParticles, orb.transformC.position, Quaternion.identity);

		GlobalSound.instance.OrbCollect(orb.transformC);
		yield return null;

		// The count runs after a frame, once Collect has marked the orb. Did(18) is called only
		// when exactly 100 orbs are marked.
		if (CountOrbs() == 100)
		EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(18));
		yield break; // stop coroutine
	}

	public bool  NoOrbsLeft (){
		foreach (CollectibleOrb orb in orbs)
		if (!orb.collected) return false;

		return true;
	}

	public int  CountOrbs (){
		int counter = 0;
		foreach (CollectibleOrb orb in orbs)
		if (orb.collected) counter++;

		return counter;
	}

	public void  GetCollectedOrbs ( String orbString  ){
		foreach (CollectibleOrb orb in orbs)
		if (orb.id < orbString.Length && orbString[orb.id] == '1') orb.collected = true;
	}

	public String SaveCollectedOrbs(){
		char[] chars = new char[orbs.Length];
		foreach (CollectibleOrb orb in orbs){
			// For example, three orbs with ids 0, 1 and 2 where only id 1 is collected produce
			// "010". An id at or above the orb count throws.
			if (orb.collected) chars[orb.id] = '1';
			else chars[orb.id] = '0';
		}
		return new String(chars);
	}
}

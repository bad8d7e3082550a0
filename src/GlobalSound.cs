/*
 * Plays game sound effects in response to gameplay events and keeps one shared instance for the
 * scene. When sound is muted, it disables itself and destroys its clips. Otherwise it registers
 * for several OldMessage channels and starts a silent chain-drag loop. Most handlers pick a random
 * clip from an inspector array and play it at a world position. Boolean gate flags, held by
 * coroutines for a fixed or clip-based time, stop the same kind of sound from overlapping.
 * GameStart arms a timer that Update uses to play the end-of-game clip once, just before the
 * level's end time.
 */
using System;

[Serializable]
[UnityEngine.AddComponentMenu("Global/Sound")]
public class GlobalSound : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Each array that gets played needs at least one clip: indexes come from the int
	/// Random.Range(0, Length), which excludes the upper bound, so an empty array gives index 0 and
	/// the lookup throws.
	/// </summary>
	public UnityEngine.AudioClip[] enemyKilled;
	public UnityEngine.AudioClip[] enemyScream;
	public UnityEngine.AudioClip[] enemyFall;
	public UnityEngine.AudioClip[] enemyFallBig;
	public UnityEngine.AudioClip[] chainConnect;
	public UnityEngine.AudioClip[] chainDeploy;
	public UnityEngine.AudioClip[] chainBreak;
	public UnityEngine.AudioClip[] chainLoop;
	public UnityEngine.AudioClip[] ambient;
	public UnityEngine.AudioClip[] carSpawn;
	public UnityEngine.AudioClip[] carCrunch;
	public UnityEngine.AudioClip[] carHit;
	public UnityEngine.AudioClip[] carHitSmall;
	public UnityEngine.AudioClip[] carHitBig;
	public UnityEngine.AudioClip[] catcher;
	public UnityEngine.AudioClip[] orbCollect;
	public UnityEngine.AudioClip[] boostReady;
	public UnityEngine.AudioClip[] boostStart;
	public UnityEngine.AudioClip[] boostEnd;
	public UnityEngine.AudioClip[] gameEnd;
	public UnityEngine.AudioSource myAudioSource;
	/// <summary>
	/// Plays continuously from Start at volume 0. ChainDeploy and ChainBreak make it audible or
	/// silent by changing its volume, not by starting or stopping it.
	/// </summary>
	public UnityEngine.AudioSource chainDragLoop;
	public UnityEngine.AudioSource ambientLoop;
	private bool chainDragging = false;
	/// <summary>
	/// Each gate is true while a sound of that kind is in its hold period. The coroutine that
	/// played the sound sets the gate and clears it again, so calls made in between play nothing.
	/// </summary>
	private bool colGate = false;
	private bool colGateSmall = false;
	private bool colGateBig = false;
	private bool fallGate = false;
	private bool fallGateBig = false;
	/// <summary>
	/// Set by MessageJeepDamage when no pieces are left; until then CarHitBig stays silent.
	/// </summary>
	private bool allDestroyed = false;
	private bool endSoundPlaying = false;
	private bool gameStarted = false;
	/// <summary>
	/// Game time at which the end clip starts; GameStart sets it.
	/// </summary>
	private float endTime = 0;
	public static GlobalSound instance;
	public void  Awake (){
		// The first instance wins; any later copy destroys its own GameObject.
		if (instance) UnityEngine.Object.Destroy(gameObject);
		else {
			instance = this;
			transform.parent = null;
		}
	}
	public void  Start (){
		// Check to see if sound is on
		if (Global.instance.muteSound) {
			enabled = false;
			DeleteSounds(enemyKilled);
			DeleteSounds(enemyScream);
			DeleteSounds(enemyFall);
			DeleteSounds(enemyFallBig);
			DeleteSounds(chainConnect);
			DeleteSounds(chainDeploy);
			DeleteSounds(chainBreak);
			DeleteSounds(chainLoop);
			DeleteSounds(ambient);
			DeleteSounds(carSpawn);
			DeleteSounds(carCrunch);
			DeleteSounds(carHit);
			DeleteSounds(carHitSmall);
			DeleteSounds(carHitBig);
			DeleteSounds(catcher);
			DeleteSounds(orbCollect);
			DeleteSounds(boostReady);
			DeleteSounds(boostStart);
			DeleteSounds(boostEnd);
			DeleteSounds(gameEnd);
		} else {
			OldMessage.instance.Listen("enemy", gameObject);
			OldMessage.instance.Listen("car", gameObject);
			OldMessage.instance.Listen("chain", gameObject);
			OldMessage.instance.Listen("jeep", gameObject);
			OldMessage.instance.Listen("catcher", gameObject);
			OldMessage.instance.Listen("boost", gameObject);
			OldMessage.instance.Listen("gamestart", gameObject);
			// The loop starts at volume 0, so it is already running whenever dragging makes it
			// audible.
			chainDragLoop.clip = chainLoop[UnityEngine.Random.Range(0, chainLoop.Length)];
			chainDragLoop.Play();
			chainDragLoop.volume = 0;
		}
	}

	public void  DeleteSounds ( UnityEngine.AudioClip[] list  ){
		// With allowDestroyingAssets set to true, DestroyImmediate would delete the clip assets
		// from the project in the editor, so clips are destroyed only in builds.
		if (UnityEngine.Application.isEditor) return;
		for (int i = 0; i < list.Length; i++) UnityEngine.Object.DestroyImmediate(list[i],true);
	}
	
	public float RandomPitch ( float r1, float r2  ){
		float r = UnityEngine.Random.Range(r1,r2);
		return r;
	}
	
	public void  GameStart (){
		gameStarted = true;
		// Starting the first end clip early makes it finish at timeEnd; for example, timeEnd 120
		// with a 4-second clip gives endTime 116.
		endTime = GameLevel.instance.timeEnd - gameEnd[0].length;
	}
	
	public void  Update (){
		if (gameStarted) {
			if (!Global.use.isSandbox) {
				if (UnityEngine.Time.time > endTime) {
					// endSoundPlaying is never reset here, so the end clip plays at most once.
					if (!endSoundPlaying) {
						UnityEngine.AudioSource.PlayClipAtPoint(gameEnd[UnityEngine.Random.Range(0,gameEnd.Length)], GameLevel.instance.playerCar.transform.position);
						endSoundPlaying = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Plays the kill sound, then waits a random 0.05–0.1 seconds before the scream, so the two
	/// sounds are slightly staggered.
	/// </summary>
	public System.Collections.IEnumerator EnemyKilled ( MessageRaptorDeath message  ){
		UnityEngine.AudioSource.PlayClipAtPoint(enemyKilled[UnityEngine.Random.Range(0,enemyKilled.Length)], message.position);
		float r = UnityEngine.Random.Range(0.05f,0.1f);
		yield return new UnityEngine.WaitForSeconds(r);
		UnityEngine.AudioSource.PlayClipAtPoint(enemyScream[UnityEngine.Random.Range(0,enemyScream.Length)], message.position);
	}
	
	public void  EnemyFall ( float sqrMagnitude, UnityEngine.Transform atTransform  ){
		if (!enabled) return;
		// Compares squared speeds to avoid a square root: above 35 plays the big fall, above 2 up
		// to 35 plays the normal one, and 2 or less is silent. For example, sqrMagnitude 100
		// (speed 10) plays the normal fall.
		if (sqrMagnitude > (35*35)) {
			StartCoroutine(EnemyFallBig(atTransform));
		} else if (sqrMagnitude > (2*2)) {
			StartCoroutine(EnemyFallNormal(atTransform));
		}
	}
	
	public System.Collections.IEnumerator EnemyFallNormal ( UnityEngine.Transform atTransform  ){
		if (!fallGate) {
			audio.pitch = UnityEngine.Random.Range(0.4f,1.2f);
			UnityEngine.AudioSource.PlayClipAtPoint(enemyFall[UnityEngine.Random.Range(0,enemyFall.Length)], atTransform.position, 0.35f);
			fallGate = true;
			// The hold time is the length of the clip on this object's own audio source times 1.8,
			// not the length of the clip just played.
			yield return new UnityEngine.WaitForSeconds(audio.clip.length*1.8f);
			fallGate = false;
		}
	}
	
	public System.Collections.IEnumerator EnemyFallBig ( UnityEngine.Transform atTransform  ){
		if (!fallGateBig) {
			audio.pitch = UnityEngine.Random.Range(0.4f,1.2f);
			UnityEngine.AudioSource.PlayClipAtPoint(enemyFallBig[UnityEngine.Random.Range(0,enemyFallBig.Length)], atTransform.position, 0.85f);
			fallGateBig = true;
			yield return new UnityEngine.WaitForSeconds(audio.clip.length*0.5f);
			fallGateBig = false;
		}
	}
	
	public void  ChainConnect ( MessageChainConnect message  ){
		UnityEngine.AudioSource.PlayClipAtPoint(chainConnect[UnityEngine.Random.Range(0,chainConnect.Length)], message.towChain.transform.position);
	}
	
	public void  ChainDeploy ( TowChain chain  ){
		// The first deploy clip plays on myAudioSource, and a random deploy clip also plays at the
		// chain's position.
		myAudioSource.clip = chainDeploy[0];
		myAudioSource.Play();
		UnityEngine.AudioSource.PlayClipAtPoint(chainDeploy[UnityEngine.Random.Range(0,chainDeploy.Length)], chain.transform.position);
		if (!chainDragging) {
			chainDragging = true;
			chainDragLoop.volume = 0.6f;
		}
	}
	
	public void  ChainBreak ( TowChain chain  ){
		// The flag keeps the volume change from repeating when the loop is already silent.
		if (chainDragging) {
			chainDragging = false;
			chainDragLoop.volume = 0;
		}
		UnityEngine.AudioSource.PlayClipAtPoint(chainBreak[UnityEngine.Random.Range(0,chainBreak.Length)], chain.transform.position);
	}
	
	public void  ChainDragStart ( TowChain chain  ){
	}
	
	public void  CarSpawned ( YCar car  ){
		// Plays on this object's own audio source, not at the car's position.
		audio.clip = carSpawn[UnityEngine.Random.Range(0,carSpawn.Length)];
		audio.Play();
	}
	
	public void  CarHit ( float sqrMagnitude, YCar car  ){
		if (!enabled) return;
		// Speed bands: over 0.5 and under 19 plays a small hit, over 19 and under 44 plays a
		// normal hit, over 44 plays a big hit. Values of exactly 19 or 44, or 0.5 and below, play
		// nothing.
		if (sqrMagnitude > 0.5f*0.5f && sqrMagnitude < 19f*19f) {
			StartCoroutine(CarHitSmall(car));
		} else if (sqrMagnitude > 19f*19f && sqrMagnitude < 44f*44f) {
			StartCoroutine(CarHitNormal(car));
		} else if (sqrMagnitude > 44f*44f) {
			StartCoroutine(CarHitBig(car));
		}
	}
	
	public System.Collections.IEnumerator CarHitSmall ( YCar car  ){
		if (!colGateSmall) {
			UnityEngine.AudioSource.PlayClipAtPoint(carHitSmall[UnityEngine.Random.Range(0,carHitSmall.Length)], car.transform.position);
			colGateSmall = true;
			yield return new UnityEngine.WaitForSeconds(0.9f);
			colGateSmall = false;
		}
	}
	
	public System.Collections.IEnumerator CarHitNormal ( YCar car  ){
		if (!colGate) {
			UnityEngine.AudioSource.PlayClipAtPoint(carHit[UnityEngine.Random.Range(0,carHit.Length)], car.transform.position);
			colGate = true;
			yield return new UnityEngine.WaitForSeconds(0.9f);
			colGate = false;
		}
	}
	
	public System.Collections.IEnumerator CarHitBig ( YCar car  ){
		// Big car hits stay silent until the jeep has lost all its pieces.
		if (allDestroyed) {
			if (!colGateBig) {
				UnityEngine.AudioSource.PlayClipAtPoint(carHitBig[UnityEngine.Random.Range(0,carHitBig.Length)], car.transform.position);
				colGateBig = true;
				yield return new UnityEngine.WaitForSeconds(0.9f);
				colGateBig = false;
			}
		}		
	}
	
	public System.Collections.IEnumerator MessageJeepDamage ( MessageJeepDamage message  ){
		// While pieces remain, each damage message plays a big hit at the player car. This shares
		// colGateBig with CarHitBig, so the two cannot overlap.
		if (message.piecesLeft > 0) {
			if (!colGateBig) {
				UnityEngine.AudioSource.PlayClipAtPoint(carHitBig[UnityEngine.Random.Range(0,carHitBig.Length)], GameLevel.instance.playerCar.transform.position);
				colGateBig = true;
				yield return new UnityEngine.WaitForSeconds(audio.clip.length);
				colGateBig = false;
			}		
		} else {
			allDestroyed = true;
		}
	}
	
	public void  MessageCatcher ( MessageCatcher message  ){
		UnityEngine.AudioSource.PlayClipAtPoint(catcher[UnityEngine.Random.Range(0,catcher.Length)], GameLevel.instance.playerCar.transform.position, 1.1f);
	}
	
	public void  OrbCollect ( UnityEngine.Transform atTransform  ){
		if (!enabled) return;
		UnityEngine.AudioSource.PlayClipAtPoint(orbCollect[UnityEngine.Random.Range(0,orbCollect.Length)], atTransform.position, 0.9f);
	}
	
	public void  BoostReady (){
		audio.pitch = UnityEngine.Random.Range(0.7f,1.2f);
		// The sound is placed 3 units to the player car's right.
		UnityEngine.AudioSource.PlayClipAtPoint(boostReady[UnityEngine.Random.Range(0,boostReady.Length)], (GameLevel.instance.playerCar.transform.right*3)+GameLevel.instance.playerCar.transform.position, 0.6f);
	}
	
	public void  BoostStart (){
		audio.pitch = UnityEngine.Random.Range(0.7f,1.2f);
		UnityEngine.AudioSource.PlayClipAtPoint(boostStart[UnityEngine.Random.Range(0,boostStart.Length)], GameLevel.instance.playerCar.transform.position, 0.85f);
	}
	
	public void  BoostEnd (){
	}
}

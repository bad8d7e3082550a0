/*
 * Runs one timed level. Start hides the world-collision meshes and attaches the intro camera to a
 * random pteranodon. PlayGame opens the time window, switches to the game cameras, broadcasts
 * "gamestart", starts new-game state in the score, record and profile managers, and spawns the
 * jeep at a random spawn point across the following frames. Update sends GameOver once the window
 * passes, except in sandbox mode.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameLevel : MonoBehaviour {
	public float gameLength = 240;

	public YCar playerCar;
	public float timeEnd;
	public float timeStart;
	public RadarDisplay mainRadar;
	public ParticleEmitter prefabCatcherParticles;
	public GameObject introCamera;
	public GameObject[] gameCameras;
	public GameObject camera3D;

	public bool gamePlaying = false;

	public static GameLevel instance;

	public void  Awake (){
		if (instance != null)
		Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		instance = this;

		mainRadar = FindObjectOfType(typeof(RadarDisplay)) as RadarDisplay;
	}

	public void Start () {
		GameObject[] objects = GameObject.FindGameObjectsWithTag("worldcollide");
		foreach (GameObject worldCollider in objects){
			// Only the renderer and mesh filter are removed, so the objects stay in the world but
			// are no longer drawn.
			Destroy(worldCollider.renderer);
			Destroy(worldCollider.GetComponent(typeof(MeshFilter)));
		}

		PteranodonController[] pteranodons = FindObjectsOfType(typeof(PteranodonController)) as PteranodonController[];
		// This needs at least one pteranodon with a child named "Camera Position". Random.Range
		// with integer bounds excludes the upper bound, so the index is always valid.
		PteranodonController ptero = pteranodons[UnityEngine.Random.Range(0, pteranodons.Length)];
		introCamera.transform.parent = ptero.transform.Find("Camera Position");
		introCamera.transform.localPosition = Vector3.zero;
		introCamera.transform.localRotation = Quaternion.identity;
	}

	public IEnumerator PlayGame(){
		timeStart = Time.time;
		// For example, with Time.time at 12 and a gameLength of 240, the game ends once Time.time
		// passes 252.
		timeEnd = Time.time + gameLength;

		introCamera.active = false;

		foreach (GameObject obj in gameCameras)
		obj.active = true;

		OldMessage.instance.Listen("gamestart", gameObject);
		OldMessage.instance.Send( "gamestart", "GameStart", 1);
		gamePlaying = true;
		
		// The manager resets and the car spawn happen on later frames than the broadcast: the
		// managers one frame later, the car a frame after that.
		yield return null;

		ScoreManager.use.NewGame();
		RecordKeeper.use.NewGame();
		Evvivan.instance.StartCoroutine(Evvivan.instance.NewGame());

		GameObject[] spawnJeep = GameObject.FindGameObjectsWithTag("spawnjeep");
		Transform spawn = spawnJeep[UnityEngine.Random.Range(0, spawnJeep.Length)].transform;
		yield return null;

		CarSpawn(spawn.position, spawn.rotation);

		yield break; // stop coroutine
	}

	public void  RaptorSpawn ( Vector3 position, Quaternion rotation  ){
		RaptorController newEnemy = Instantiate(GlobalGame.instance.prefabRaptor1, position, rotation) as RaptorController;
		BlobShadowFollow shadow = Instantiate(GlobalGame.instance.prefabShadowRaptor, position, rotation) as BlobShadowFollow;
		shadow.target = newEnemy.transform;
	}

	public void  Update (){
		// You have a window of time in which to gather orbs
		if (!Global.use.isSandbox)
		if (gamePlaying){
		if (Time.time > timeEnd){
			// Clearing the flag first means GameOver is sent only once.
			gamePlaying = false;

			OldMessage.instance.Send("gameloop", "GameOver", 1);
			camera3D.active = false;
		}
		}
	}

	public void  CarSpawn ( Vector3 position, Quaternion rotation  ){
		// A second spawn call only logs a message and keeps the existing car.
		if (playerCar) Debug.Log("Spawning car, but car already exists (maybe change function to warp car there?");
		else{
			playerCar = Instantiate(GlobalGame.instance.prefabJeepNormal, position, rotation) as YCar;
			// The "car" channel is where EventManager picks up the car and starts the follow
			// camera.
			OldMessage.instance.Send("car", "CarSpawned", playerCar);
			BlobShadowFollow shadow = Instantiate(GlobalGame.instance.prefabShadow, position, rotation) as BlobShadowFollow;
			shadow.target = playerCar.transform;		
		}
	}
}

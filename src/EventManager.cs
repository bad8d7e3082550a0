/*
 * Turns game messages into camera events and slow-motion time events. GameStart must run before
 * the other handlers. It subscribes to the "enemy", "car" and "chain" channels and caches the main
 * camera's components. A raptor death slows time and moves the camera to the body for five real
 * seconds, showing one death at a time. Chain messages switch follow-camera events using the car
 * that CarSpawned stored.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EventManager : MonoBehaviour {
	public float enemyKilledScale = 0.2f;
	public float enemyKilledDuration = 5;
	public float enemyKilledTransition = 10;
	public float enemyKilledImpact = 5;

	bool watchingEnemyDie = false;

	private Camera mainCam;
	private SmoothFollow mainCamSF;
	private SmoothLookAt mainCamSL;
	private RotateAround mainCamRA;

	private YCar car;
	private CameraManager cam;

	public static EventManager instance;

	public void  Awake (){
		if (instance != null)
		Debug.Log("Error:  Already an instance of a manager.  Should only be one");
		instance = this;
	}

	public void GameStart(){
		OldMessage.instance.Listen("enemy", gameObject);
		OldMessage.instance.Listen("car", gameObject);
		OldMessage.instance.Listen("chain", gameObject);
		cam = GetComponent(typeof(CameraManager)) as CameraManager;

		mainCam = Camera.main;
		mainCamSF = mainCam.GetComponent(typeof(SmoothFollow)) as SmoothFollow;
		mainCamSL = mainCam.GetComponent(typeof(SmoothLookAt)) as SmoothLookAt;
		mainCamRA = mainCam.GetComponent(typeof(RotateAround)) as RotateAround;
	}

	public IEnumerator EnemyKilled(MessageRaptorDeath message){
		if (!watchingEnemyDie){
		// The death scene plays when there is no killer, when the killer has no YCar, or when the
		// kill is flagged epic.
		if (!message.killedBy || !message.killedBy.GetComponent(typeof(YCar)) || message.epic) {
			watchingEnemyDie = true;
			// The raptor's instance ID makes the time-event key unique per raptor, and the same
			// key is passed to EndTimeEvent below.
			string name = "EnemyKilled" + message.raptor.gameObject.GetInstanceID();
			GlobalTime.instance.StartTimeEvent(name, enemyKilledScale, 10);
			CameraManager.instance.StartCameraEvent("MoveToDeath", new CameraData(4, message.raptor.transformC, null, false, 5, 10));

			// Scaled time runs slowed during the scene, so the wait is counted in real seconds.
			yield return StartCoroutine(WaitForRealSeconds(5));

			CameraManager.instance.EndCameraEvent("MoveToDeath");
			GlobalTime.instance.EndTimeEvent(name);
			watchingEnemyDie = false;
		}
		}
	}

	public void  CarSpawned (YCar playerCar  ){
		car = playerCar;
		if (!car) Debug.Log("hork");

		// Puts the camera 2.2 units above and 8 units behind the car in the car's local frame,
		// then turns it to face the car.
		mainCam.transform.position = car.transform.position + car.transform.TransformDirection(0, 2.2f, -8);
		mainCam.transform.LookAt(car.transform.position);

		CameraManager.instance.StartCameraEvent("FollowThatJeep", new CameraData(0, car.transform, null, false, 0, 0));
	}

	public void  ChainDeploy ( TowChain towChain  ){
		CameraManager.instance.StartCameraEvent("FollowThatChain", new CameraData(1, car.transform, null, false, 0, 1));
	}

	public void  ChainConnect ( MessageChainConnect message  ){
		CameraManager.instance.StartCameraEvent("FollowThatRaptor", new CameraData(2, car.transform, null, false, 0, 2));
	}

	public void  ChainBreak ( TowChain towChain  ){
		CameraManager.instance.EndCameraEvent("FollowThatChain");
		CameraManager.instance.EndCameraEvent("FollowThatRaptor");
	}

	IEnumerator WaitForRealSeconds(float wait){
		float t = 0;
		while (t < wait){
			// Dividing by timeScale gives real elapsed time. For example, at a scale of 0.2, a
			// scaled frame of 0.004 s counts as 0.02 s. A timeScale of zero would divide by zero.
			t += Time.deltaTime / Time.timeScale;
			yield return null;
		}
	}
}

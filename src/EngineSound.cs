/*
 * Drives the jeep's engine pitch and its dirt-crunch loop from motor speed and wheel slip. Update
 * computes a target crunch volume and sets the engine pitch every frame. A coroutine started in
 * Start moves the dirt loop's volume toward that target every 0.1 seconds. When sound is muted,
 * the component removes itself before Update can run.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EngineSound : MonoBehaviour {
	bool changeVolume = true;

	public AudioClip[] carLoop;
	public AudioClip[] carSqueal;
	public AudioClip[] dirtCrunch;
	public AudioClip[] dirtCrunchLoop;

	public AudioSource dirtSound;
	public AudioSource dirtLoop;

	float newVol = 0;
	float newPitch = 0;
	float seekVol = 0;
	float seekPitch = 0;
	float currentVol = 0;
	float currentPitch = 0;

	private YWheel scriptWheelFL;
	private YWheel scriptWheelFR;
	private YWheel scriptWheelRL;
	private YWheel scriptWheelRR;
	private YCar car;

	// Use this for initialization
	public void  Start (){
		if (Global.instance.muteSound) {
			// When muted, the audio source and all clips are released and this component disables
			// and removes itself, so Update never runs with null wheels.
			Destroy(audio);
			GlobalSound.instance.DeleteSounds(carLoop);
			GlobalSound.instance.DeleteSounds(carSqueal);
			GlobalSound.instance.DeleteSounds(dirtCrunch);
			GlobalSound.instance.DeleteSounds(dirtCrunchLoop);
			enabled = false;
			Destroy(this);
		}else{
			audio.enabled = true;
			car = GetComponent(typeof(YCar)) as YCar;
			scriptWheelFL = car.scriptWheelFL;
			scriptWheelFR = car.scriptWheelFR;
			scriptWheelRL = car.scriptWheelRL;
			scriptWheelRR = car.scriptWheelRR;

			dirtLoop.clip = dirtCrunchLoop[UnityEngine.Random.Range(0, dirtCrunchLoop.Length)];
			dirtLoop.volume = 0;
			dirtLoop.pitch = 1.2f;
			dirtLoop.Play();
			StartCoroutine(UpdateCrunchVolume());
		}
	}


	// Update is called once per frame
	public void  Update (){
		// Dirt Crunch
		if (scriptWheelFL.isGrounded() || scriptWheelFR.isGrounded() || scriptWheelRL.isGrounded() || scriptWheelRR.isGrounded()){
			float dragMin = 0.01f;
			float dragMax = 3.0f;
			// This is the average forward slip of the four wheels, clamped to 0–1. Because dragMax
			// is 3, seekVol stays below about 2.65. For example, a slip of 0.5 gives (0.49/2.99)×8
			// ≈ 1.31.
			float dragCoef = Mathf.Clamp01((scriptWheelFL.forwardSlip + scriptWheelFR.forwardSlip + scriptWheelRL.forwardSlip + scriptWheelRR.forwardSlip) / 4);
			if (dragCoef > dragMin){
				seekVol = (Mathf.Clamp01((dragCoef-dragMin)/(dragMax-dragMin))) * 8;
				seekPitch = (Mathf.Clamp01((dragCoef-dragMin)/(dragMax-dragMin))) + 1;
			}else{
				seekVol = 0;
			}
		}else{
			seekVol = 0;
		}

		//   Motor;
		if (car.motorSpeed > 10) audio.pitch = Mathf.Clamp(Mathf.Abs(car.motorSpeed/15), 0.3f, 3);
		else if (car.motorSpeed < -4) audio.pitch = Mathf.Clamp(Mathf.Abs(car.motorSpeed/15-0.3f), 0.3f, 3);
		else audio.pitch = 1;
	}

	public IEnumerator UpdateCrunchVolume (){
		while (changeVolume) {
			// Each step closes 16×deltaTime of the gap to seekVol, using the frame time rather
			// than the 0.1 s wait. With a deltaTime of 0.02, a current volume of 0 and a target of
			// 3, the step gives 0.96.
			newVol = Time.deltaTime * (seekVol - currentVol) * 16 + currentVol;
			newVol = Mathf.Clamp(newVol, 0, 10);
			dirtLoop.volume = newVol;
			currentVol = newVol;
			yield return new WaitForSeconds (0.1f);
		}
	}
}

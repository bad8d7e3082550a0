/*
 * Gives the car a timed forward thrust on the "b" key. Update decides when the boost is ready, and
 * Boost turns the boost flag and flames on for duration seconds. FixedUpdate pushes the car while
 * the flag is set and speed is under 40.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PowerupBoost : MonoBehaviour {
	public YCar car;
	public bool boost;
	public Transform attach;
	public ParticleEmitter prefabFlames;
	public ParticleEmitter flames;

	public float strength = 1200;
	public float slopeFactor = 0.8f;
	public float duration = 1;
	public float reload = 5;
	private float lastDown;
	private float reloadAt = 0;
	private bool boostReady = false;
	private float test;

	public void Start() {
		car = (YCar) GetComponent(typeof(YCar));
		flames = (ParticleEmitter) Instantiate(prefabFlames, attach.position, attach.rotation);
		flames.transform.parent = attach;
		flames.emit = false;
	}

	public void FixedUpdate() {
		if (boost) {
			if (rigidbody.velocity.magnitude < 40) {
				float thisStrength = 0;
				foreach (YWheel wheel in car.wheels) {
					if (wheel.isGrounded())
						thisStrength += (1-slopeFactor) * strength + slopeFactor * strength * wheel.slopeReduce;
				}
				rigidbody.AddRelativeForce(Vector3.forward*thisStrength*Time.deltaTime, ForceMode.Acceleration);
			}
		}
	}

	public void Update() {
		// Being ready is announced once, when not boosting and the reload time has passed.
		if (!boostReady && !boost && !(Time.time < reloadAt)) {
			boostReady = true;
			OldMessage.instance.Send("boost", "BoostReady", 1);
		}
		if (Input.GetKeyDown("b") && boostReady && GameLevel.instance.gamePlaying)
			StartCoroutine(Boost());
	}


	public IEnumerator Boost() {
		// Reload is counted from the start of the boost, so with the defaults it is ready again 5
		// seconds after pressing.
		reloadAt = Time.time + reload;
		boostReady = false;
		boost = true;
		flames.emit = true;
		OldMessage.instance.Send("boost", "BoostStart", 1);
		yield return new WaitForSeconds(duration);
		flames.emit = false;
		boost = false;
		OldMessage.instance.Send("boost", "BoostEnd", 1);
	}
}

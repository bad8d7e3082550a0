using UnityEngine;

/// <summary>
/// The player's jeep. Each fixed step the "Speed" axis sets where the motor speed heads (forward
/// positive, reverse negative) and the "Steering" axis the turn; while wheels touch the ground they
/// drive and turn the body through its Rigidbody.
/// </summary>
[System.Serializable]
public class YCar : MonoBehaviour {
	public YWheel scriptWheelFL;
	public YWheel scriptWheelFR;
	public YWheel scriptWheelRL;
	public YWheel scriptWheelRR;
	public YWheel[] wheels;

	public float topSpeed = 30;
	public float reverseSpeed = 10;
	public float motorAcceleration = 12;
	public float traction = 3;
	public float sideGrip = 6;
	public float turnRate = 1.6f;
	public float turnResponse = 5;
	public float steerAngle = 30;

	[HideInInspector]
	public Transform transformC;
	[HideInInspector]
	public float motorSpeed = 0;

	private Rigidbody rigidbodyC;
	private bool contactThisStep = false;
	private bool colliding = false;

	public void Awake () {
		transformC = transform;
		rigidbodyC = rigidbody;
	}

	public bool isColliding () {
		return colliding;
	}

	public void OnCollisionEnter (Collision col) {
		contactThisStep = colliding = true;
		GlobalSound.instance.CarHit(col.relativeVelocity.sqrMagnitude, this);
	}

	public void OnCollisionStay (Collision col) {
		contactThisStep = colliding = true;
	}

	public void FixedUpdate () {
		// A contact counts until the fixed step after the one it came in.
		colliding = contactThisStep;
		contactThisStep = false;

		float throttle = Mathf.Clamp(Input.GetAxis("Speed"), -1, 1);
		float steer = Mathf.Clamp(Input.GetAxis("Steering"), -1, 1);
		float wanted = throttle >= 0 ? throttle * topSpeed : throttle * reverseSpeed;
		motorSpeed = Mathf.MoveTowards(motorSpeed, wanted, motorAcceleration * Time.deltaTime);
		scriptWheelFL.transform.localRotation = scriptWheelFR.transform.localRotation = Quaternion.Euler(0, steer * steerAngle, 0);

		int grounded = 0;
		foreach (YWheel wheel in wheels)
			if (wheel.isGrounded()) grounded++;
		if (grounded == 0) return;

		// Grip grows with the wheels on the ground: the speed along the body heads for the motor
		// speed, sideways sliding dies out, and steering turns the body about its up axis.
		float grip = grounded / (float)wheels.Length;
		Vector3 forward = transformC.forward;
		Vector3 right = transformC.right;
		Vector3 up = transformC.up;
		Vector3 velocity = rigidbodyC.velocity;
		float along = Vector3.Dot(velocity, forward);
		float sideways = Vector3.Dot(velocity, right);
		rigidbodyC.AddForce(forward * (motorSpeed - along) * traction * grip, ForceMode.Acceleration);
		// The side grip holds at the grounded wheels, below the centre of mass, so a hard turn leans
		// the body out and can lift the inner wheels.
		foreach (YWheel wheel in wheels)
			if (wheel.isGrounded())
				rigidbodyC.AddForceAtPosition(-right * sideways * sideGrip * rigidbodyC.mass / wheels.Length, wheel.transform.position);

		float wantedYaw = steer * turnRate * Mathf.Clamp(along / 8, -1, 1);
		float yaw = Vector3.Dot(rigidbodyC.angularVelocity, up);
		rigidbodyC.angularVelocity += up * (wantedYaw - yaw) * Mathf.Clamp01(turnResponse * grip * Time.deltaTime);
	}
}

using UnityEngine;

/// <summary>
/// One wheel of the jeep. A ray down the body's up axis finds the ground within the suspension's
/// reach; while it does, a spring holds the body up at the wheel, and the wheel reports how fast it
/// rolls and slips. The wheel sits where the suspension holds it: on the ground, or at full reach.
/// </summary>
[System.Serializable]
public class YWheel : MonoBehaviour {
	public float suspensionReach = 0.6f;
	public float spring = 35000;
	public float damper = 4000;

	[HideInInspector]
	public float speed = 0;
	[HideInInspector]
	public float forwardSlip = 0;
	[HideInInspector]
	public float sidewaysDifference = 0;
	[HideInInspector]
	public float slopeReduce = 1;

	// The ray starts this far up the body, so a hard landing that sinks the wheel still finds the
	// ground under it.
	private const float rayLift = 1.5f;
	private bool grounded = false;
	private RaycastHit hit;
	private YCar car;
	private Rigidbody body;
	private TireMarkManager marks;
	private Vector3 rest;

	public void Start () {
		car = (YCar)transform.root.GetComponent(typeof(YCar));
		body = car.rigidbody;
		marks = (TireMarkManager)GetComponent(typeof(TireMarkManager));
		rest = transform.localPosition;
	}

	public bool isGrounded () {
		return grounded;
	}

	/// <summary>
	/// Grounded on something that is seen: the terrain, or a collider that still has its renderer.
	/// </summary>
	public bool isNonInvisGrounded () {
		return grounded && (hit.collider.renderer != null || hit.collider.GetComponent(typeof(Terrain)) != null);
	}

	public RaycastHit getHitInfo () {
		return hit;
	}

	public void FixedUpdate () {
		Vector3 up = car.transformC.up;
		Vector3 position = car.transformC.TransformPoint(rest);
		grounded = Physics.Raycast(position + up * rayLift, -up, out hit, rayLift + suspensionReach);
		if (grounded) {
			Vector3 pointVelocity = body.velocity + Vector3.Cross(body.angularVelocity, position - body.worldCenterOfMass);
			float compression = rayLift + suspensionReach - hit.distance;
			float push = spring * compression - damper * Vector3.Dot(pointVelocity, up);
			if (push > 0)
				body.AddForceAtPosition(up * push, position);

			speed = Vector3.Dot(pointVelocity, transform.forward);
			sidewaysDifference = Vector3.Dot(pointVelocity, transform.right);
			// The driven wheel's surface moves at the motor speed; the slip is how far that is
			// ahead of or behind the ground passing under it.
			forwardSlip = (car.motorSpeed - speed) / Mathf.Max(Mathf.Abs(speed), 1);
			slopeReduce = Mathf.Clamp01(hit.normal.y);
		}
		else {
			speed = forwardSlip = sidewaysDifference = 0;
			slopeReduce = 1;
		}
		transform.position = grounded ? hit.point : position - up * suspensionReach;
		if (marks != null)
			marks.MarkUpdate();
	}
}

/*
 * Breaks jeep body parts loose on hard impacts. A collision fast enough on a named collider calls
 * BreakSomething with that side's list of door indices. The chosen door is swapped for a hinged
 * copy. When that hinge breaks, JeepDamagePiece calls PieceBroke, which marks the part gone. Both
 * steps send a message with the number of parts not yet gone. The index arrays and names are
 * parallel to doors.
 */
using UnityEngine;

[System.Serializable]
public class JeepDamage : MonoBehaviour {

	public Transform[] doors;
	public HingeJoint[] damageDoors;
	public bool[] broken;
	public bool[] gone;
	public string[] names;
	public int[] leftSide;
	public int[] rightSide;
	public int[] front;

	private Rigidbody rigidbodyC;

	public float damageThreshold = 10;

	/// <summary>
	/// Both flag arrays are rebuilt at doors' length, which replaces any values set in the
	/// Inspector.
	/// </summary>
	public void Start() {
		rigidbodyC = rigidbody;
		broken = new bool[doors.Length];
		gone = new bool[doors.Length];
	}

	public void PieceBroke(int id) {
		gone[id] = true;
		OldMessage.instance.Send("jeep", "MessageJeepDamage", new MessageJeepDamage(names[id], id, true, CountRemaining()));
	}

	/// <summary>
	/// The last index in toBreak that is not yet broken is chosen. For example, with {2,5} and door
	/// 5 already broken, door 2 breaks. When all are broken, nothing happens.
	/// </summary>
	public void BreakSomething(int[] toBreak) {
		int _toBreak = -1;
		foreach (int which in toBreak) {
			if (!broken[which])
				_toBreak = which;
		}
		if (_toBreak == -1) return;

		broken[_toBreak] = true;
		// The center of mass is saved before the new part is attached and restored afterward, so
		// the jeep's handling stays the same.
		Vector3 oldCenter = rigidbodyC.centerOfMass;
		HingeJoint holder = (HingeJoint) Instantiate(damageDoors[_toBreak], doors[_toBreak].position, doors[_toBreak].rotation);
		holder.connectedBody = rigidbodyC;
		holder.transform.parent = null;
		holder.rigidbody.velocity = rigidbodyC.velocity;
		holder.rigidbody.angularVelocity = rigidbodyC.angularVelocity;
		rigidbodyC.centerOfMass = oldCenter;
		Destroy(doors[_toBreak].gameObject);
		JeepDamagePiece part = (JeepDamagePiece) holder.gameObject.AddComponent(typeof(JeepDamagePiece));
		part.id = _toBreak;
		part.jeepDamage = this;

		OldMessage.instance.Send("jeep", "MessageJeepDamage", new MessageJeepDamage(names[_toBreak], _toBreak, false, CountRemaining()));
	}

	public int CountRemaining() {
		int c = 0;
		for (int i = 0; i < gone.Length; i++)
		if (!gone[i]) c++;
		return c;
	}

	public void OnCollisionEnter(Collision col) {
		// Squared speeds are compared to avoid a square root. With a threshold of 10, side hits
		// need more than 10, and the bumper needs a squared speed above 200, about 14.1. Each
		// contact point can break one part, so one collision may break several.
		if (col.relativeVelocity.sqrMagnitude > damageThreshold*damageThreshold) {
			foreach (ContactPoint cp in col.contacts) {
				string name = cp.thisCollider.name;
				if (name == "Damage Left")
					BreakSomething(leftSide);
				if (name == "Damage Right")
					BreakSomething(rightSide);
				if (name == "Bumper")
					if (col.relativeVelocity.sqrMagnitude > damageThreshold*damageThreshold*2)
					BreakSomething(front);
			}
		}
	}

}

[System.Serializable]
public class JeepDamagePiece : MonoBehaviour {
	public JeepDamage jeepDamage;
	public int id;

	/// <summary>
	/// Removing itself after reporting keeps a second joint break from reporting the same part
	/// again.
	/// </summary>
	public void OnJointBreak(float breakForce) {
		jeepDamage.PieceBroke(id);
		Destroy(this);
	}
}

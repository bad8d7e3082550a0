using UnityEngine;

/// <summary>
/// The tow chain on the jeep. While the round plays, "space" fires a TowEnd with its links from the
/// attach point when none is out and breaks the chain when one is. The end never gets farther from
/// the attach point than length, so the moving jeep drags it.
/// </summary>
[System.Serializable]
public class TowChain : MonoBehaviour {
	public Transform attach;
	public TowEnd prefabEnd;
	public TowPiece prefabPiece;
	public int pieces = 4;
	public float length = 12;
	// The end's launch speed in the jeep's frame: up and ahead.
	public Vector3 fireVelocity = new Vector3(0, 6, 10);
	[HideInInspector]
	public TowEnd end;
	private TowPiece[] links;

	public void Update() {
		if (Input.GetKeyDown("space") && GameLevel.instance.gamePlaying) {
			if (end)
				Break();
			else
				Fire();
		}
	}

	public void Fire() {
		end = (TowEnd) Instantiate(prefabEnd, attach.position, attach.rotation);
		end.towChain = this;
		end.firedFrom = attach.position;
		end.rigidbody.velocity = rigidbody.velocity + transform.TransformDirection(fireVelocity);
		links = new TowPiece[pieces];
		for (int i = 0; i < pieces; i++) {
			links[i] = (TowPiece) Instantiate(prefabPiece, attach.position, attach.rotation);
			links[i].towChain = this;
			links[i].along = (i + 1f) / (pieces + 1);
		}
		OldMessage.instance.Send("chain", "ChainDeploy", this);
	}

	public void FixedUpdate() {
		if (!end) return;
		// Pulled back to the chain's length, its speed away from the jeep removed.
		Vector3 fromAttach = end.transform.position - attach.position;
		if (fromAttach.magnitude > length) {
			Vector3 dir = fromAttach.normalized;
			end.transform.position = attach.position + dir * length;
			float outward = Vector3.Dot(end.rigidbody.velocity - rigidbody.velocity, dir);
			if (outward > 0)
				end.rigidbody.velocity -= dir * outward;
		}
	}

	/// <summary>
	/// The links go and the end is torn off with its speed; what hangs on it is let go as thrown.
	/// </summary>
	public void Break() {
		foreach (TowPiece link in links)
			Destroy(link.gameObject);
		end.towChain = null;
		while (end.connected.Count > 0) {
			Towable towable = (Towable) end.connected[0];
			towable.thrownTime = Time.time;
			towable.thrownFrom = towable.transform.position;
			towable.DisconnectAll();
			foreach (Rigidbody body in towable.GetComponentsInChildren(typeof(Rigidbody)))
				body.velocity = end.rigidbody.velocity;
		}
		end = null;
		OldMessage.instance.Send("chain", "ChainBreak", this);
	}
}

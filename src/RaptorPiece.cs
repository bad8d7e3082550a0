using UnityEngine;

/// <summary>
/// Per-bone component on both the live body and the ragdoll. Velocity is written each frame by the
/// controller or copied in when it dies.
/// </summary>
[System.Serializable]
public class RaptorPiece : MonoBehaviour {
	[System.NonSerialized]
	public RaptorRagdoll ragdollController;
	
	[System.NonSerialized]
	public Vector3 velocity;
	[System.NonSerialized]
	public Vector3 oldPosition;
	
	// see player piece
	[System.NonSerialized]
	public Rigidbody rigidbodyC;
	[System.NonSerialized]
	public Transform transformC;
	[System.NonSerialized]
	public bool grounded;
	
	// copied from WorldRoot, since WorldRoot.instance returns a copy of the script
	// instead of the same instance
	public static MeshCollider worldCollision;
	
	public void Awake() {
		rigidbodyC = rigidbody;
		transformC = transform;
		
	
        // own collider is immune
		Physics.IgnoreCollision(collider,WorldCollision.meshColliderInstance);
	}
	
	// don't need variable though, you can do col.contacts.lenth > 0
	public void FixedUpdate() {
		// Reset every physics step. It is set again by sleeping or by OnCollisionStay with
		// anything not tagged "notground".
		grounded = false;
		if ( rigidbodyC && rigidbodyC.IsSleeping() ) grounded = true;
	}
	
	public void OnCollisionStay(Collision col) {
		if ( col.gameObject.tag != "notground" ) grounded = true;
	}
	
	// sound
	public void OnCollisionEnter(Collision col) {
		float speedSquared=col.relativeVelocity.sqrMagnitude;
		// Squared comparison, so sound plays only above 2 units/s of relative speed.
		if ( speedSquared > 2*2 ) {
			// sound
			GlobalSound.instance.EnemyFall(speedSquared,transformC);
		
		}
	}
}

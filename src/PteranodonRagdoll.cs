using UnityEngine;

/// <summary>
/// Ragdoll root. Start turns every child rigidbody, except one named like this object, into a
/// towable, catchable PteranodonPiece.
/// </summary>
[System.Serializable]
public class PteranodonRagdoll : MonoBehaviour {
	public Transform ragdollRoot;

	[HideInInspector]
	public PteranodonPiece[] pieces = null;
	
	private bool alive = true;
	
	[HideInInspector]
	public Transform transformC;
	
	public void Start () {
		// messages
		OldMessage.instance.Send("enemy","RagdollSpawned",gameObject);
		
		// find all ragdoll rigidbodies
		Component[] rbs = GetComponentsInChildren<Rigidbody>();
				
		// create pointer array
		pieces = new PteranodonPiece[rbs.Length];

		// transform
		transformC = transform;
		
		// towable root
		Towable towable = gameObject.AddComponent<Towable>();

		// iterate through ragdoll pieces
		PteranodonPiece piece = null;
		// Separate from i because the rigidbody named like this object is skipped, so ip is the
		// count of filled slots.
		int ip = 0;
		TowableChild child = null;
		for ( int i = 0; i < rbs.Length; i ++ ) {
			
			// skip parent
			if ( rbs[i].name == name ) continue;
			
			// create and assign ragdoll piece
			piece = rbs[i].gameObject.AddComponent<PteranodonPiece>();
			piece.ragdollController = this;
			// The killed body has given the rigidbody the velocity to inherit.
			piece.velocity = piece.rigidbodyC.velocity;
			// Tagged so that ragdoll pieces are not treated as ground when they touch each other.
			piece.tag = "notground";
			
			// attach
			child = rbs[i].gameObject.AddComponent<TowableChild>();
			child.towable = towable;
			
			// create pointer array
			pieces[ip++] = piece;
		}
		// The slot of the skipped rigidbody is dropped.
		System.Array.Resize(ref pieces, ip);
		
		// initialize pteranodon
		SetRagdollEnabled(true);
		
		// shadow
		BlobShadowFollow shadow = (BlobShadowFollow)Instantiate(GlobalGame.instance.prefabShadowRaptor,transformC.position,transformC.rotation);
		shadow.target = transformC; 
	}
	
	
	
	/// <summary>
	/// Enabling gives each rigidbody the value in piece.velocity, so that field must hold the
	/// velocity to inherit before this runs.
	/// </summary>
	public void SetRagdollEnabled(bool enable) {
		foreach ( PteranodonPiece piece in pieces ) {
			// enable
			if ( enable ) {
				// allow collisions and physics
				piece.rigidbodyC.detectCollisions = true;
				piece.rigidbodyC.isKinematic = false;
				
				// inherit velocity
				piece.rigidbodyC.velocity = piece.velocity;
		
				// inherit parent
				ragdollRoot.transform.parent = null;
				// The root is detached from its parent first, then this object is put under it at
				// its origin. This repeats for every piece with the same result.
				transformC.parent = ragdollRoot.transform;
				transformC.localPosition = Vector3.zero;
				
				// make it catchable
				piece.gameObject.AddComponent<Catchable>();
			}
			// disable
			else {
				// no collisions, no physics
				piece.rigidbodyC.detectCollisions = false;
				piece.rigidbodyC.isKinematic = true; 
			}
			
		}
	}
}

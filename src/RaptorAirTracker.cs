using UnityEngine;
using System.Collections;

[System.Serializable]
public class RaptorAirTracker : MonoBehaviour {
	public RaptorRagdoll ragdoll;
	public Catchable catchable;
	public Towable towable;
	public float interval = .2f;
	public float threshold = 2f;
	public float airtime = 0f;
	public Vector3 positionTakeoff;
	
	/// <summary>
	/// This is a coroutine. The first yield skips one frame so that the ragdoll's pieces and
	/// components exist before they are read.
	/// </summary>
	public IEnumerator Start() {
		// wait until rest of prefab is built!!
		yield return null;
		
		ragdoll = GetComponent<RaptorRagdoll>();
		towable = GetComponent<Towable>();
		catchable = GetComponent<Catchable>();
		
		// repeatedly!
		while ( true ) {
			// wait until next time
			yield return new WaitForSeconds(interval);
			
			// Kept so that both transitions can be seen after the update: takeoff (0 to positive)
			// and passing threshold.
			float oldAirtime = airtime;
			
			// check if anything is touching the ground
			bool grounded = true;
			// Any piece reporting contact clears the flag, so it stays true only when no piece
			// touches.
			foreach ( RaptorPiece piece in ragdoll.pieces ) {
				if ( piece.grounded ) grounded = false;
			}
			
			// no collisions at all
			if ( grounded && !towable.IsOnChain() && !catchable.caught ) {
				// airborne
				airtime += interval;
			}
			// there is a collision
			else {
				// if we have airtime, then send landing message
				if ( airtime > 0 ) {
					// send message
					if ( airtime > threshold ) OldMessage.instance.Send("enemy","RaptorFlyDone", new MessageRaptorFlyDone(this));
					
					// reset airtime
					airtime = 0;
				}
			}
			
			// takeoff
			if ( oldAirtime == 0 && airtime > 0 ) positionTakeoff = ragdoll.transformC.position;
			
			// flying!
			if ( oldAirtime < threshold && airtime > threshold ) OldMessage.instance.Send("enemy","RaptorFlying", new MessageRaptorFlying(this));
		}
		
	}
}

/*
 * Records a pteranodon kill: the controller, ragdoll, killing body and impact strength, with the
 * position copied at construction.
 */
using System;
using UnityEngine;

[Serializable]
public class MessagePteranodonDeath
{
	public PteranodonController pteranodon;
	public PteranodonRagdoll ragdoll;
	public Rigidbody killedBy;
	public Vector3 position;
	public float impact;
	public bool epic = false;

	public MessagePteranodonDeath(PteranodonController pteranodon, PteranodonRagdoll ragdoll, Rigidbody killedBy, float impact)
	{
		this.pteranodon = pteranodon;
		this.ragdoll = ragdoll;
		this.killedBy = killedBy;
		position = pteranodon.transformC.position;
		this.impact = impact;
		// Only an impact strictly above the shared EventManager threshold marks the kill epic; an
		// equal impact does not.
		if (impact > EventManager.instance.enemyKilledImpact)
		{
			epic = true;
		}
	}
}

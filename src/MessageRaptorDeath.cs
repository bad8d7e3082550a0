/*
 * Records a raptor kill: the controller, ragdoll, killing body and impact strength, with the
 * position copied at construction.
 */
using System;
using UnityEngine;

[Serializable]
public class MessageRaptorDeath
{
	public RaptorController raptor;
	public RaptorRagdoll ragdoll;
	public Rigidbody killedBy;
	public Vector3 position;
	public float impact;
	public bool epic = false;

	public MessageRaptorDeath(RaptorController raptor, RaptorRagdoll ragdoll, Rigidbody killedBy, float impact)
	{
		this.raptor = raptor;
		this.ragdoll = ragdoll;
		this.killedBy = killedBy;
		position = raptor.transformC.position;
		this.impact = impact;
		// Only an impact strictly above the shared EventManager threshold marks the kill epic; an
		// equal impact does not.
		if (impact > EventManager.instance.enemyKilledImpact)
		{
			epic = true;
		}
	}
}

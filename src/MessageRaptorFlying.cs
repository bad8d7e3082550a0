/*
 * Announces a raptor in flight, exposing the tracker, its ragdoll and that ragdoll's transform.
 */
using System;
using UnityEngine;

[Serializable]
public class MessageRaptorFlying
{
	public RaptorRagdoll raptor;
	public RaptorAirTracker tracker;
	public Transform transform;

	public MessageRaptorFlying(RaptorAirTracker tracker)
	{
		raptor = tracker.ragdoll;
		this.tracker = tracker;
		transform = tracker.ragdoll.transformC;
	}
}

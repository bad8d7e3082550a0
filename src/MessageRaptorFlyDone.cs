/*
 * Summarises a finished raptor flight from its air tracker: airtime, ragdoll and current
 * transform.
 */
using System;
using UnityEngine;

[Serializable]
public class MessageRaptorFlyDone
{
	public float airtime;
	public float distance;
	public RaptorRagdoll raptor;
	public RaptorAirTracker tracker;
	public Transform transform;

	public MessageRaptorFlyDone(RaptorAirTracker tracker)
	{
		airtime = tracker.airtime;
		raptor = tracker.ragdoll;
		transform = raptor.transformC;
		// Straight-line distance from the takeoff point to where the ragdoll is now, not the
		// length of the path flown.
		distance = Vector3.Distance(transform.position, tracker.positionTakeoff);
		this.tracker = tracker;
	}
}

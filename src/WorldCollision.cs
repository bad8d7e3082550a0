/*
 * Keeps a static handle to this object's mesh collider and spawns hit particles wherever a jeep
 * collides with it.
 */
using System;
using UnityEngine;

[Serializable]
public class WorldCollision : MonoBehaviour
{
	public ParticleEmitter jeepHitParticles;
	public static MeshCollider meshColliderInstance;

	public void Awake ()
	{
		// The cast throws unless the attached collider is a MeshCollider; the last instance to
		// wake holds the static field.
		meshColliderInstance = (MeshCollider)collider;
	}

	public void OnCollisionEnter (Collision col)
	{
		// Only contacts with objects on the jeep's layer spawn particles.
		if (col.gameObject.layer == Layers.jeep)
		{
			// Turns the emitter's forward axis onto the first contact normal so particles spray
			// away from the surface.
			Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, col.contacts[0].normal);
			Instantiate(jeepHitParticles, col.contacts[0].point, rotation);
		}
	}
}

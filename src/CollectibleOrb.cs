using System;
using UnityEngine;

[System.Serializable]
public class CollectibleOrb : MonoBehaviour {
	public int id;
	[HideInInspector]
	public bool collected = false;
	[HideInInspector]
	public Transform transformC;
	[HideInInspector]
	public int particleID;

	private bool collectedThisGame = false;

	// Use this for initialization
	public void  Start (){
		transformC = transform;
	}

	public void  OnTriggerEnter ( Collider other  ){

		RaptorController raptor = other.gameObject.GetComponentInChildren(typeof(RaptorController)) as RaptorController;
		// The jeep's layer or a dead raptor counts as a pickup; the nested check lets each orb be
		// collected only once per game, even if it was already saved as collected.
		if (other.gameObject.layer == Layers.jeep || (raptor && !raptor.alive))
		if (!collectedThisGame){
			collectedThisGame = true;
			Collect();
		}
	}

	public void  Collect (){
		Destroy(transform.collider);

		//play effect
		OrbManager.instance.StartCoroutine(OrbManager.instance.CollectOrb(this));

		// Moves the orb 20 units below the origin instead of destroying it, so transformC stays
		// valid for the coroutine started above.
		transformC.position = -20 * Vector3.up;
		collected = true;
	}

	public void  OnDrawGizmos (){
		Gizmos.DrawIcon (transform.position, "collectable.psd");
	}
}

/*
 * Counts the colliders currently inside this trigger, skipping other triggers when ignoreTriggers
 * is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class TriggerTracker : MonoBehaviour {
	public bool ignoreTriggers = true;
	

	private ArrayList objectsInside = new ArrayList();	
	public int GetCount () {
		int count = 0;
		
		foreach (Collider item in objectsInside) {
			// Colliders that have been destroyed compare as false in Unity, so they are not
			// counted.
			if (item)
				count++;
		}
		
		return count;
	}


	public void OnTriggerEnter ( Collider other ) {
		if (ignoreTriggers && other.isTrigger)
			return;
	
		objectsInside.Add(other);
	}
	
	
	public void OnTriggerExit ( Collider other ) {
		objectsInside.Remove(other);
	}
}

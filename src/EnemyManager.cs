/*
 * Tracks the living raptors and answers neighbor queries for them. Start subscribes to the "enemy"
 * channel. EnemySpawned adds a raptor to the list and EnemyKilled removes it. GetNeighbors scans
 * that list for other enabled raptors within the asking raptor's neighborDistance.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyManager : MonoBehaviour {
	private ArrayList raptors = new ArrayList();
	public float activeDistance = 200;

	public static EnemyManager instance;

	RaptorController[] neighbors = new RaptorController[5];

	public void  Awake (){
		if (instance != null)
		Debug.Log("Error:  Already an instance of a manager.  Should only be one");
		instance = this;
	}

	public void  Start (){
		OldMessage.instance.Listen("enemy", gameObject);
	}

	/// <summary>
	/// Returns at most five raptors, with any unused slots set to null. The shared buffer is
	/// cloned, so each caller gets its own array and the next query cannot overwrite it.
	/// </summary>
	public RaptorController[] GetNeighbors(RaptorController raptor){
		int count = 0;
		foreach (RaptorController other in raptors) {
			if (other != raptor) if (other.enabled){
			// Compares squared distances, so no square root is taken.
			if ((raptor.transformC.position - other.transformC.position).sqrMagnitude < raptor.neighborDistance * raptor.neighborDistance) {
				neighbors[count++] = other;

				if (count >= neighbors.Length) {
					break;
				}
			}
			}
		}
		for (int i = count; i < neighbors.Length; i++) {
			neighbors[i] = null;
		}
		return (RaptorController[]) neighbors.Clone();
	}

	public void EnemySpawned(GameObject newEnemy){
		raptors.Add(newEnemy.GetComponent(typeof(RaptorController)));
	}
	public void EnemyKilled(MessageRaptorDeath message){
		raptors.Remove(message.raptor);
	}
}

/*
 * Marks an object as catchable, holding its score, name and caught flag, and caches its rigidbody
 * on Start.
 */
using UnityEngine;

[System.Serializable]
public class Catchable : MonoBehaviour {
	public int objectScore = 100;
	public string objectName = "Something";
	
	[HideInInspector]
	public bool caught = false;
	
	// currently not used until further implementation
	[HideInInspector]
	public float speed;
	
	[HideInInspector]
	public Rigidbody rigidbodyC;
	
	public void Start() {
		rigidbodyC = rigidbody;
	}
}

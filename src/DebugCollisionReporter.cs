/*
 * Logs this object's name and the name of each collider that hits it.
 */
using UnityEngine;

[System.Serializable]
public class DebugCollisionReporter : MonoBehaviour {

	public void OnCollisionEnter ( Collision col ) {
		Debug.Log(string.Format("{0} reports collision with {1}", name, col.collider.name));
	}
}

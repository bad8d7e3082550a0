using UnityEngine;

/// <summary>
/// While enabled, moves the camera toward dest at speed units per real second.
/// </summary>
[System.Serializable]
public class MoveTo : MonoBehaviour {
	public float speed;
	public Vector3 dest;

	public void Update () {
		if (Time.timeScale <= 0) return;
		transform.position = Vector3.MoveTowards(transform.position, dest, speed * Time.deltaTime / Time.timeScale);
	}
}

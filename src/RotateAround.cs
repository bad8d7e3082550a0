using UnityEngine;

/// <summary>
/// While enabled, orbits the camera around its target, facing it.
/// </summary>
[System.Serializable]
public class RotateAround : MonoBehaviour {
	public Transform target;
	public float degreesPerSecond = 20;

	public void LateUpdate () {
		if (!target || Time.timeScale <= 0) return;
		// Real seconds, so the orbit keeps its pace in slow motion.
		Quaternion turn = Quaternion.AngleAxis(degreesPerSecond * Time.deltaTime / Time.timeScale, Vector3.up);
		transform.position = target.position + turn * (transform.position - target.position);
		transform.LookAt(target);
	}
}

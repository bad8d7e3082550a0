/*
 * Spawns a single raptor: Start registers the point and disables it, and its first enable
 * afterwards drops a randomly turned raptor onto the terrain height and destroys the point.
 */
using UnityEngine;

[System.Serializable]
public class RaptorSpawnSingle : MonoBehaviour {
	public bool spawned;
	public bool init = false;
	
	public void Start() {
		ActiveManager.instance.Register(this);
		spawned = false;	
		enabled = false;
		this.init = true;
	}
	
	public void OnEnable() {
		// Enables before Start finishes are ignored, as are any after the first.
		if ( spawned || !this.init ) return;
		
		spawned = true;
		
		if ( !GameLevel.instance ) return;
		
		// rotate for 'randomness'
		transform.Rotate(0,Random.Range(0,360),0);		

		// normalize y to terrain
		float y = Helpers.TerrainHeight(transform.position);
		Vector3 position = transform.position;
		position.y = y;
		transform.position = position;
		
		GameLevel.instance.RaptorSpawn(transform.position,transform.rotation);
		
		
		Destroy(gameObject);
	}
	
	public void OnDrawGizmos() {
		// debug draw
		Gizmos.DrawIcon(transform.position, "raptor_spawn_gizmo.psd");	
	}
}

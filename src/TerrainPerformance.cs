/*
 * At start, saves the terrain's original detail, basemap and tree distances and its maximum
 * heightmap LOD, and sets the first update time to now. If the FPS counter or terrain is missing,
 * it only logs a message.
 */
using System;
using UnityEngine;

[Serializable]
public class TerrainPerformance : MonoBehaviour
{
	public FPSCounter fpscounter;
	public Terrain terrain;
	public float updateRate;
	public float lowFPS = 20f;
	public float highFPS = 40f;
	public bool displayDebug = false;
	private int nextTerrainChange = 0;
	private float nextUpdate = 0f;
	private float origDetailDist = 0f;
	private float origSplatDist = 0f;
	private float origTreeDist = 0f;
	private int origMaxLOD = 0;

	public void Start ()
	{
		// With either reference missing, the saved originals stay at zero and the component stays
		// enabled.
		if (!fpscounter || !terrain)
		{
			Debug.Log("Missing References in Terrain Performance!");
		}
		else
		{
			origDetailDist = terrain.detailObjectDistance;
			origSplatDist = terrain.basemapDistance;
			origTreeDist = terrain.treeDistance;
			origMaxLOD = terrain.heightmapMaximumLOD;
			nextUpdate = Time.time;
		}
	}
}

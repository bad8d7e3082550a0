using UnityEngine;

[System.Serializable]
public class BlobShadow : MonoBehaviour
{
 public float groundOffset;
 public GameObject projPlane;
 private Mesh projMesh;
 private Mesh thisMesh;

 public void Start()
 {
  MeshFilter projFilter = (MeshFilter) projPlane.GetComponent(typeof(MeshFilter));
  MeshFilter shadowFilter = (MeshFilter) GetComponent(typeof(MeshFilter));
  
  projMesh = projFilter.mesh;
  thisMesh = shadowFilter.mesh;
 }
 
 /// <summary>
 /// Each frame the projector plane's vertices are moved onto the terrain surface, so the shadow
 /// mesh keeps the plane's layout but follows the ground height.
 /// </summary>
 public void LateUpdate()
 {
  Vector3[] verts = projMesh.vertices;
  
  for(int i = 0; i < verts.Length; i++)
  {
   Vector3 world = projPlane.transform.TransformPoint(verts[i]);
  
   // The terrain height at the world-space point is raised by groundOffset so the shadow sits
   // just above the terrain.
   world.y = Helpers.TerrainHeight(world) + groundOffset;
   
   // The result goes back into this object's local space because mesh vertices are stored as local
   // positions.
   verts[i] = transform.InverseTransformPoint(world);
  }
  
  thisMesh.vertices = verts;
 }
}

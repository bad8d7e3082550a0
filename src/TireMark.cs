/*
 * Builds a fading tire-track ribbon mesh from a list of points. AddPoint appends a point and
 * UpdateLastPoint replaces the newest one. Update ages every live point, moves firstPoint past
 * expired ones and rebuilds the mesh from the live range points[firstPoint..lastPoint]. When the
 * array end is reached, ExpandPointsArray moves the live range to the front of a new array. The
 * object destroys itself when the live range is empty.
 */
using UnityEngine;

[System.Serializable]
public class TireMark : MonoBehaviour
{
 /// <summary>
 /// There is room for 20 points at first, and a lastPoint of -1 means no point has been added yet.
 /// </summary>
 private TireMarkPoint[] points = new TireMarkPoint[20];
 private int firstPoint = 0;
 private int lastPoint = -1;
 public float trailWidth;
 public float pointLife;
 public float fadeoutTime;  // pointLife(esec) + fadeoutTime(esec) = total life of a single particle point
 private Mesh mesh;
 
 public void Start()
 {
  mesh = new Mesh();
  MeshFilter mf = (MeshFilter) GetComponent(typeof(MeshFilter));
  mf.mesh = mesh;
 }
 
 public void AddPoint(Vector3 position, Vector3 direction, Vector3 up)
 {
  // When the array is full it is expanded first, which also drops the expired points ahead of the
  // new index.
  if(lastPoint >= points.Length - 1)
   ExpandPointsArray();
  
  lastPoint++;
   
  // uv grows along the track in units of trail width: with a width of 0.5 and 2 m from the
  // previous point, uv rises by 4.
  float meterTexScale;
  
  if(firstPoint == lastPoint) /* We skip this iteration so we don't have zero length triangles */
   meterTexScale = 0;
  else
   meterTexScale = (Vector3.Distance(points[lastPoint-1].GetPosition(), position) * (1/trailWidth)) + points[lastPoint-1].uv;
   
  points[lastPoint] = new TireMarkPoint(position, direction, up, Color.white,
                                                 trailWidth, (pointLife+fadeoutTime), meterTexScale);
 }

 /// <summary>
 /// Overwrites the newest point, with its uv measured from the point before it, so the trail tip
 /// follows the wheel between AddPoint calls. It needs at least one point to exist.
 /// </summary>
 public void UpdateLastPoint(Vector3 position, Vector3 direction, Vector3 up)
 {
  float meterTexScale;
  
  if(firstPoint == lastPoint) /* We skip this iteration so we don't have zero length triangles */
   meterTexScale = 0;
  else
   meterTexScale = (Vector3.Distance(points[lastPoint-1].GetPosition(), position) * (1/trailWidth)) + points[lastPoint-1].uv;
   
  points[lastPoint] = new TireMarkPoint(position, direction, up, Color.white,
                                                 trailWidth, (pointLife+fadeoutTime), meterTexScale);
 }
 
 public void Update()
 {
  if(lastPoint - firstPoint < 0)
   Destroy(gameObject);
  
  float alpha;
  
  for(int i = firstPoint; i <= lastPoint; i++)
  {
   // All points start with the same life and age at the same rate, so older points expire first
   // and the front of the range is trimmed.
   if(points[i].lifeLeft <= 0)
    firstPoint = i+1;
   else
   {
    points[i].lifeLeft -= Time.deltaTime;
    // Alpha stays at 1 until lifeLeft drops below fadeoutTime and then falls linearly: with a
    // fadeoutTime of 2 and 1 s left, alpha is 0.5.
    alpha = points[i].lifeLeft/fadeoutTime;
    points[i].color.a = (alpha > 1)?1:alpha;
   }
  }
  
  UpdateMesh();
 }
 
 private void UpdateMesh()
 {
  // Fewer than two live points cannot form a quad.
  if(lastPoint - firstPoint < 1)
  {
   return;
  }
  int vertCount = lastPoint-firstPoint+1;
  Vector3[] meshVerts = new Vector3[vertCount*2];
  Vector2[] uvs = new Vector2[vertCount*2];
  Color[] colors = new Color[vertCount*2];
  // Each pair of neighbouring points makes a quad of two triangles with six indices: 5 points give
  // 10 vertices and 24 indices.
  int[] tris = new int[(vertCount-1)*6];
  
  for(int i = 0; i < vertCount; i++)
  {
   meshVerts[i*2] = points[i+firstPoint].GetLeftVertex();
   meshVerts[i*2+1] = points[i+firstPoint].GetRightVertex();
   uvs[i*2] = new Vector2(0, points[i+firstPoint].uv);
   uvs[i*2+1] = new Vector2(1, points[i+firstPoint].uv);
   colors[i*2] = points[i+firstPoint].color;
   colors[i*2+1] = points[i+firstPoint].color;
  
   if(i > 0)
   {
    // Vertex 2i is the left edge and 2i+1 the right edge, and the quad joins both edges of point
    // i-1 to those of point i.
    tris[(i-1)*6+0] = (i-1)*2+0;
    tris[(i-1)*6+1] = (i-1)*2+1;
    tris[(i-1)*6+2] = (i-0)*2+0;
    tris[(i-1)*6+3] = (i-0)*2+1;
    tris[(i-1)*6+4] = (i-0)*2+0;
    tris[(i-1)*6+5] = (i-1)*2+1;
   }
  }
  
  mesh.Clear();
  mesh.vertices = meshVerts;
  mesh.uv = uvs;
  mesh.colors = colors;
  mesh.triangles = tris;
  mesh.RecalculateNormals();
 }
 
 /* Destroys a log of first points and move all the remaining up
    on the array to make place for more. */
 public void ExpandPointsArray()
 {
  TireMarkPoint[] oldpoints = points;
  // The new array holds twice the live count. For example, with 20 slots and firstPoint at 12, the
  // 8 live points move to indices 0 to 7 of a 16-slot array, and lastPoint becomes 7.
  points = new TireMarkPoint[(lastPoint - firstPoint + 1) * 2];
  
  for(int i = 0; i < lastPoint - firstPoint + 1; i++)
  {
   points[i] = oldpoints[firstPoint + i];
  }
  
  lastPoint -= firstPoint;
  firstPoint = 0;
 }
}

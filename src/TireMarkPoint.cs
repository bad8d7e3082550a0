/*
 * Holds one point of a tire track: its centre, unit direction and up vector, colour, remaining
 * life and uv, plus the two edge vertices computed once at construction.
 */
using UnityEngine;

[System.Serializable]
public class TireMarkPoint
{
 private Vector3 pos;
 private Vector3 dir;
 private Vector3 up;
 public Color color;
 public float lifeLeft;
 public float uv;
 private float halfWidth;
 private Vector3 leftVert;
 private Vector3 rightVert;
 
 public TireMarkPoint(Vector3 v3Position, Vector3 v3Direction, Vector3 v3Up,
                      Color cColor, float fWidth, float tLife, float fUV)
 {
  pos = v3Position;
  dir = v3Direction.normalized;
  up = v3Up.normalized;
  color = cColor;
  lifeLeft = tLife;
  uv = fUV;
  halfWidth = fWidth * 0.5f;
  
  UpdateVertices();
 }
 
 private void UpdateVertices()
 {
  // Cross(up, dir) is perpendicular to both vectors, and the edges sit halfWidth on either side of
  // the centre, so a width of 0.4 places them 0.2 away.
  Vector3 v3Normal = Vector3.Cross(up, dir);
   
  leftVert = (v3Normal * halfWidth) + pos;
  rightVert = -(v3Normal * halfWidth) + pos;
 }
 
 public Vector3 GetLeftVertex()
 {
  return leftVert;
 }
 
 public Vector3 GetRightVertex()
 {
  return rightVert;
 }
 
 public Vector3 GetPosition()
 {
  return pos;
 }
}

/*
 * Caches its rigidbody and transform on Awake and plays an enemy fall sound on hard impacts.
 */
using UnityEngine;

[System.Serializable]
public class PteranodonPiece : MonoBehaviour
{
 public PteranodonRagdoll ragdollController;
 public Vector3 velocity;
 public Vector3 oldPosition;
 public Rigidbody rigidbodyC;
 public Transform transformC;
 
 public void Awake()
 {
  rigidbodyC = rigidbody;
  transformC = transform;
 }
 
 public void OnCollisionEnter(Collision col)
 {
  float mag = col.relativeVelocity.sqrMagnitude;
  // Squared speeds are compared, so the threshold speed is 2, and the squared value is what gets
  // passed on.
  if(mag > 2*2)
  {
   GlobalSound.instance.EnemyFall(mag, transformC);
  }
 }
}

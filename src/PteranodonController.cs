using UnityEngine;
using System.Collections;

[System.Serializable]
public class PteranodonController : MonoBehaviour
{
 public PteranodonRagdoll ragdollPrefab;
 [HideInInspector]
 public PteranodonPiece[] pieces;
 private bool alive = true;
 [HideInInspector]
 public Transform transformC;
 private PteranodonAnimator animController;
 
 /// <summary>
 /// Two frames pass before spawning is announced and the pieces are gathered.
 /// </summary>
 public IEnumerator Start()
 {
  yield return null;
  yield return null;
  
  OldMessage.instance.Send("enemy", "PteranodonSpawned", gameObject);
  
  Component[] rComps = GetComponentsInChildren(typeof(PteranodonPiece));
  
  pieces = new PteranodonPiece[rComps.Length];
  
  animController = (PteranodonAnimator) GetComponent(typeof(PteranodonAnimator));
  transformC = transform;
  
  Towable towableComp = (Towable)gameObject.AddComponent(typeof(Towable));
  
  TowableChild towChild = null;
  int x = 0;
  foreach(Component comp in rComps)
  {
   towChild = (TowableChild)comp.gameObject.AddComponent(typeof(TowableChild));
   towChild.towable = towableComp;
   
   /* Add the pieces to the array */
   pieces[x++] = (PteranodonPiece)comp;
   
   /* Change tag so we don't have pteranodon parts acting as ground and stopping our rolling */
   comp.tag = "notground";
  }
 }
 
 /// <summary>
 /// Piece velocities are measured from how far each piece moved since the last frame, because the
 /// animated pieces are moved directly rather than by physics.
 /// </summary>
 public void Update()
 {
  /* Copy actual velocities of the pieces so that the ragdoll gets the right ones */
  float invDeltaTime = 1/Time.deltaTime;
  Vector3 currentPosition;
  
  foreach(PteranodonPiece piece in pieces)
  {
   currentPosition = piece.transformC.position;
   
   piece.velocity = (currentPosition - piece.oldPosition) * invDeltaTime;
   
   piece.oldPosition = currentPosition;
  }
 }
 
 /// <summary>
 /// The alive flag makes sure the death is handled only once, even when several collisions arrive.
 /// </summary>
 public void Killed(Rigidbody rb, float impact)
 {
  if(!alive)
  {
   return;
  }
  alive = false;
  
  // Catching, collision and animation are removed before the ragdoll copy takes over the pose.
  Destroy(GetComponent(typeof(Catchable)));
  Destroy(collider);
  Destroy(animation);
  Destroy(animController);
  
  PteranodonRagdoll ragdoll = (PteranodonRagdoll)Instantiate(ragdollPrefab, transform.position, transform.rotation);
  // The ragdoll copies the live pose bone by bone, so it starts in the same posture.
  TransformUtility.CopyTransformsRecurse(transform, ragdoll.transform);
  
  /* Copy velocities so the ragdoll doesn't start in T-bone formation */
  Component[] bones = ragdoll.GetComponentsInChildren(typeof(Rigidbody));
  foreach(PteranodonPiece piece in GetComponentsInChildren(typeof(PteranodonPiece)))
  {
   // Live pieces are matched to ragdoll bones by their names, however deep they sit. The ragdoll
   // has no pieces before its Start, so the velocity goes to the bone's rigidbody.
   foreach(Rigidbody target in bones)
    if(target.name == piece.name) target.velocity = piece.velocity;
  }
  
  OldMessage.instance.Send("enemy", "MessagePteranodonDeath",
   new MessagePteranodonDeath(this, ragdoll, rb, impact));
   
  Destroy(gameObject);
 }
 
 public void OnCollisionEnter(Collision col)
 {
  if(!col.rigidbody) return;
  
  // A kill needs a relative speed above 5; squared magnitudes are compared to avoid a square root.
  if(col.relativeVelocity.sqrMagnitude > 5*5)
  {
   if(!alive)
   {
    return;
   }
   Killed(col.rigidbody, col.relativeVelocity.magnitude);
  }
 }
}

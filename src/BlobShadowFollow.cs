/*
 * Keeps a shadow rig on a target each frame. This object takes the target's position plus
 * positionOffset, the reference transform takes the target's rotation per axis plus
 * rotationOffset, and the projector takes only the target's yaw. Start registers the object with
 * ActiveManager, and the object destroys itself once the target is gone.
 */
using UnityEngine;

[System.Serializable]
public class BlobShadowFollow : MonoBehaviour
{
 public Transform target;
 public Vector3 positionOffset;
 public Vector3 rotationOffset;
 public bool zeroXRotation;
 public bool zeroYRotation;
 public bool zeroZRotation;
 public Transform reference;
 public Transform projector;
 private Transform thisTransform;
 
 public void Start()
 {
  thisTransform = transform;
  ActiveManager.instance.Register(this);
 }
 
 /// <summary>
 /// Enabling or disabling this component switches the whole child hierarchy with it.
 /// </summary>
 public void OnEnable()
 {
  gameObject.SetActiveRecursively(true);
 }

 public void OnDisable()
 {
  gameObject.SetActiveRecursively(false);
 }

 public void Update()
 {
  // When the target is destroyed this follower is removed too, and the return keeps the rest of
  // the frame from reading the missing target.
  if(!target)
  {
   Destroy(gameObject);
   return;
  }
      
  thisTransform.position = (target.position + positionOffset);
      
  if(!zeroXRotation)
  {
   float newXRot = target.eulerAngles.x + rotationOffset.x;
   // Each axis reads the current angles back before writing, so the axes set in earlier steps keep
   // their values.
   Vector3 newRot = reference.eulerAngles;
   
   newRot.x = newXRot;
   
   reference.eulerAngles = newRot;
  }
  else
  {
   // With zeroXRotation set, the target's pitch is ignored and the angle is held at
   // rotationOffset.x alone.
   float newXRot = rotationOffset.x;
   Vector3 newRot = reference.eulerAngles;
   
   newRot.x = newXRot;
   
   reference.eulerAngles = newRot;
  }
  
  if(!zeroYRotation)
  {
   float newYRot = target.eulerAngles.y + rotationOffset.y;
   Vector3 newRot = reference.eulerAngles;
   
   newRot.y = newYRot;
   
   reference.eulerAngles = newRot;
  }
  else
  {
   float newYRot = rotationOffset.y;
   Vector3 newRot = reference.eulerAngles;
   
   newRot.y = newYRot;
   
   reference.eulerAngles = newRot;
  }
  
  if(!zeroZRotation)
  {
   float newZRot = target.eulerAngles.z + rotationOffset.z;
   Vector3 newRot = reference.eulerAngles;
   
   newRot.z = newZRot;
   
   reference.eulerAngles = newRot;
  }
  else
  {
   float newZRot = rotationOffset.z;
   Vector3 newRot = reference.eulerAngles;
   
   newRot.z = newZRot;
   
   reference.eulerAngles = newRot;
  }
  
  // The projector's yaw follows the target plus rotationOffset.y even when zeroYRotation is set,
  // and its X and Z angles are left as they are.
  float newProjYRot = target.eulerAngles.y + rotationOffset.y;
  Vector3 newProjRot = projector.eulerAngles;
  
  newProjRot.y = newProjYRot;
  
  projector.eulerAngles = newProjRot;
 }
}

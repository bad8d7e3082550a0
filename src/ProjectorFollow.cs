/*
 * Points this projector straight down once at Start. Each frame it then holds the projector a
 * fixed height above the target and turns it with the target's yaw.
 */
using UnityEngine;

[System.Serializable]
public class ProjectorFollow : MonoBehaviour
{
 public Transform target;
 private Transform thisTransform;
 
 public void Start()
 {
  thisTransform = transform;
  
  Vector3 rot = thisTransform.eulerAngles;
  rot.x = 90;
  thisTransform.eulerAngles = rot;
  rot = thisTransform.eulerAngles;
  rot.z = 0;
  thisTransform.eulerAngles = rot;
 }
 public void Update()
 {
  thisTransform.position = target.position + new Vector3(0, 2.143812f, 0);
  Vector3 rot = thisTransform.eulerAngles;
  rot.y = target.eulerAngles.y;
  thisTransform.eulerAngles = rot;
 }
}

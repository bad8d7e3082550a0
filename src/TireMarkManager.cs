using UnityEngine;

[System.Serializable]
public class TireMarkManager : MonoBehaviour
{
 public float timeIncrement;
 public TireMark tireMarkPrefab;
 public bool alwaysOn;
 public float minAbsoluteSdForSkid = 5.0f;
 public float minAbsoluteFsForSkid = 0.05f;
 private float nextIncrement;
 private YWheel wheel;
 private TireMark currentMark;
 private float lastGrounding; /* The last time it was grounded, so we can break the
                                 trail only if we have been away from the ground for a
                                 while and not just if we jump over a small object */
 private float waitBeforeNewObject = 0.2f;
 private Transform transformC;
 
 public void Start()
 {
  wheel = (YWheel) GetComponent(typeof(YWheel));
  transformC = transform;
 }
 
 public void MarkUpdate()
 {
  // A mark is drawn while the wheel is grounded and is skidding sideways, spinning, or always on.
  if(wheel.isGrounded() && (alwaysOn || Mathf.Abs(wheel.sidewaysDifference) > minAbsoluteSdForSkid ||
   wheel.forwardSlip*wheel.forwardSlip > minAbsoluteFsForSkid))
  {
   RaycastHit hit = wheel.getHitInfo();
   
   // Marks are left only on the receiveProjections and terrain layers; other ground ends the
   // current mark.
   if(hit.collider.gameObject.layer != Layers.receiveProjections && hit.collider.gameObject.layer != Layers.terrain)
   {
    currentMark = null;
    return;
   }
   
   if(currentMark == null) /* Create a new object if it doesn't exist and add the first points */
   {
    currentMark = (TireMark)Instantiate(tireMarkPrefab, Vector3.zero, Quaternion.identity);
    nextIncrement = Time.time + timeIncrement;
    // Points sit 0.01 above the hit surface along its normal so the mark does not clash with the
    // ground.
    currentMark.AddPoint(hit.point + (hit.normal * 0.01f), transformC.forward, hit.normal);
   }
   else // Else check if it's time to increase the number of points and if not just update the last point
   {
    // A new point is added once every timeIncrement; in between, only the last point is moved.
    if(Time.time > nextIncrement)
    {
     nextIncrement = Time.time + timeIncrement;
     currentMark.AddPoint(hit.point + (hit.normal * 0.01f), transformC.forward, hit.normal);
    }
    else
    {
     currentMark.UpdateLastPoint(hit.point + (hit.normal * 0.01f), transformC.forward, hit.normal);
    }
   }
   
   lastGrounding = Time.time;
  }
  else
  {
   /* This could mean that the wheel has lost contact with the ground
      or that it doesn't meet the criteria for making a mark */
   if(Time.time > (lastGrounding + waitBeforeNewObject))
    currentMark = null; /* Don't affect the currently drawn object, just stop
                   updating it and create a new one the next time */
  }
 }
}

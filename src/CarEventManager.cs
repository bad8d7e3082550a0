/*
 * Watches the spawned car each frame and turns wheel contact and motion into stunt messages for
 * rolls, two-wheel driving and jumps. CarSpawned supplies the car and turns tracking on; until
 * then Update does nothing. Each stunt keeps a running value and a session best, and a flag
 * telling whether the current run set a new best goes out with the message. A high enough jump
 * asks CameraManager for the state 6 camera and GlobalTime for slow motion, and landing ends both.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class CarEventManager : MonoBehaviour {
  
  public YCar car;
  private Transform carTransform;
  
  /// <summary>
  /// Car's up vector in world space from the previous frame.
  /// </summary>
  private Vector3 lastUp = Vector3.up;
  
  /// <summary>
  /// Signed roll summed since the front or rear pair of wheels last touched down.
  /// </summary>
  private float cumulativeRotation = 0.0F;
  private float bestRotation = 0.0F;
  
  private float currentTwoWheelTime = 0.0F;
  private float bestTwoWheelTime = 0.0F;
  private bool bestTwoWheel = false;
  /// <summary>
  /// Time since the two-wheel pose was last seen; a run ends only once this passes
  /// twoWheelTimerThreshold, so a brief loss of contact does not split it.
  /// </summary>
  private float twoWheelTimer = 0.0F;
  public float twoWheelTimerThreshold = 0.3F;
  private float twoWheelDistance = 0.0F;
  private Vector3 lastPosition;
  private bool inTwoWheel;
  
  private float airTimer = 0.0F;
  private float bestAirTime = 0.0F;
  private bool inAir = false;
  private bool bestAir = false;
  
  private Vector3 jumpStart;
  private Vector3 jumpEnd;
  private float jumpDist = 0.0F;
  private float bestJumpDist = 0.0F;
  private bool bestJump = false;
  /// <summary>
  /// True while the jump camera event is active.
  /// </summary>
  private bool jumpEvent = false;
  private bool checkingJumpEvent = false;
  /// <summary>
  /// Time of the last landing after a jump event; new jump events need a 10 second gap from it.
  /// </summary>
  private float lastJumpTime = 0.0F;
  
  public float minHeightForJumpEvent;
  public float jumpTimeScale;
  
  private bool tracking = false;
  
  private bool slowTime = false;

  public void Start () {
    OldMessage.instance.Listen("car", this.gameObject);
  }
  
  public void CarSpawned(YCar newCar) {
    car = newCar;
    carTransform = car.transform;
    tracking = true;
  }

  // We're checking a number of events here - 2 wheels, rotation, airtime
  public void Update () {
    if (tracking) {
      ////////////////////////
      /// Barrel Roll Stunt
      // track total angle of roll regardless of direction until both front or both rear wheels land, then send an event and reset
      lastUp = carTransform.InverseTransformDirection(lastUp);
      bool wheelFLgrounded = car.scriptWheelFL.isGrounded();
      bool wheelFRgrounded = car.scriptWheelFR.isGrounded();
      bool wheelRLgrounded = car.scriptWheelRL.isGrounded();
      bool wheelRRgrounded = car.scriptWheelRR.isGrounded();
      // Both front or both rear wheels down counts as a landing; spins beyond 20 degrees are
      // reported, then the sum restarts.
      if ((wheelFLgrounded && wheelFRgrounded) || (wheelRRgrounded && wheelRLgrounded)) {
        if (Mathf.Abs(cumulativeRotation) > 20)
          OldMessage.instance.Send("stunt", "StuntRotation", new MessageStuntRotation(cumulativeRotation));
        cumulativeRotation = 0;
      } else {
        float angle = Quaternion.FromToRotation(lastUp, Vector3.up).eulerAngles.z;
        // Euler angles come in 0 to 360; this maps them to -180 to 180 so 350 counts as -10.
        if (angle >= 180)
          angle -= 360;
        cumulativeRotation += angle;
      }
      if (Mathf.Abs(cumulativeRotation) > bestRotation)
        bestRotation = Mathf.Abs(cumulativeRotation);
      lastUp = carTransform.up;

      ////////////////////////
      /// Two Wheels Stunt
      // track if the car has two wheels on the ground given that the car is side to side (not front to back)
      // track the time that the two wheels have been on the ground
      
      if ((wheelFLgrounded && !wheelFRgrounded && wheelRLgrounded && !wheelRRgrounded) ||
        (!wheelFLgrounded && wheelFRgrounded && !wheelRLgrounded && wheelRRgrounded)) {
        currentTwoWheelTime += Time.deltaTime;
        twoWheelDistance += Vector3.Distance(lastPosition, carTransform.position);
        twoWheelTimer = 0;
        inTwoWheel = true;
      } else {
        // After the grace period the finished run is sent once, since inTwoWheel is cleared, and
        // the counters reset.
        if (twoWheelTimer > twoWheelTimerThreshold) {
          if (inTwoWheel) {
            inTwoWheel = false;
            OldMessage.instance.Send("stunt", "Stunt2Wheel", new MessageStunt2Wheel(currentTwoWheelTime, bestTwoWheel, twoWheelDistance));
          }
          currentTwoWheelTime = 0;
          twoWheelDistance = 0;
          bestTwoWheel = false;
        }
      }
      
      if (currentTwoWheelTime > bestTwoWheelTime) {
        bestTwoWheelTime = currentTwoWheelTime;
        bestTwoWheel = true;
      }
      
      // Grows every frame but is zeroed on pose frames, so it measures time since the pose was
      // last seen.
      twoWheelTimer += Time.deltaTime;
      
      ////////////////////////
      /// In Air Stunt - all wheels off the ground and the car not colliding
      
      // add up the time the car has been airborn
      // measure the distance traveled through the air assuming a straight flight (for 'large' jumps)
      if (!car.scriptWheelFL.isNonInvisGrounded() && !car.scriptWheelFR.isNonInvisGrounded() &&
        !car.scriptWheelRL.isNonInvisGrounded() && !car.scriptWheelRR.isNonInvisGrounded() && !car.isColliding()) {
        // First airborne frame: records the take-off point with y flattened so jumpDist is
        // horizontal only, and starts the height check.
        if (!inAir) {
          jumpStart = car.transform.position;
          jumpStart.y = 0;
          jumpDist = 0;
          StartCoroutine(CheckJumpEvent());
        }
        else {
          jumpEnd = car.transform.position;
          jumpEnd.y = 0;
          jumpDist = Vector3.Distance(jumpStart, jumpEnd);
        }
        airTimer += Time.deltaTime;
        inAir = true;
      } else {
        // On landing the run's air time, distance and best flags are sent, then everything resets.
        if (inAir)
          OldMessage.instance.Send("stunt", "StuntJump", new MessageStuntJump(airTimer, jumpDist, bestAir, bestJump));
        if (jumpEvent) {
          lastJumpTime = Time.time;
          CameraManager.instance.EndCameraEvent("JumpEvent");
          // slowTime may already be false if JumpResumeTime ended the slow motion first.
          if (slowTime)
            GlobalTime.instance.EndTimeEvent("JumpEvent");
          slowTime = false;
        }
        jumpEvent = false;
        airTimer = 0;
        inAir = false;
        bestAir = false;
        bestJump = false;
      }
      
      if (airTimer > bestAirTime) {
        bestAirTime = airTimer;
        bestAir = true;
      }
      
      if (jumpDist > bestJumpDist) {
        bestJumpDist = jumpDist;
        bestJump = true;
      }
      
      lastPosition = carTransform.position;
    }
  }
  
  IEnumerator CheckJumpEvent() {
    // Prevents overlapping checks while one is waiting.
    if (checkingJumpEvent)
      yield break;
    
    checkingJumpEvent = true;
    
    // Waits 0.4 seconds of scaled time, then casts straight down; a miss or a low hit starts no
    // event.
    yield return new WaitForSeconds(0.4F);
    
    RaycastHit hit = new RaycastHit();
    if (Physics.Raycast(car.transform.position, new Vector3(0,-1,0), out hit)) {
      if (hit.distance > minHeightForJumpEvent && Time.time - lastJumpTime > 10) {
        jumpEvent = true;
        GlobalTime.instance.StartTimeEvent("JumpEvent", jumpTimeScale, 2.5F);
        slowTime = true;
        // Ends slow motion after 3 real seconds even if the car is still airborne; slowTime stops
        // it being ended twice.
        StartCoroutine(JumpResumeTime());
        // Priority 5 request for the state 6 camera aimed at the car.
        CameraManager.instance.StartCameraEvent("JumpEvent", new CameraData(6, car.transform, null, false, 0.0F, 5.0F));
      }
    }
    
    checkingJumpEvent = false;
  }
  
  IEnumerator JumpResumeTime() {
    yield return StartCoroutine(WaitForRealSeconds(3));
    if (slowTime)
      GlobalTime.instance.EndTimeEvent("JumpEvent");
    slowTime = false;
  }
  
  IEnumerator WaitForRealSeconds(float wait) {
    float timer = 0.0F;
    while (timer < wait) {
      // Divides by timeScale to count real time; at timeScale 0.25 a 0.01 step adds 0.04.
      timer += Time.deltaTime / Time.timeScale;
      yield return null;
    }
  }
  
  public void OnGUI() {
    if (Global.instance.debug) {
      // 120 by 120 box in the bottom-right corner.
      GUILayout.BeginArea(new Rect(Screen.width - 120, Screen.height - 120, 120, 120), string.Empty, "box");
      
      GUILayout.Label(string.Format("max rot: {0:0.0}deg", bestRotation));
      GUILayout.Label(string.Format("best 2-wheel: {0:0.0}s", bestTwoWheelTime));
      GUILayout.Label(string.Format("best airtime: {0:0.0}s", bestAirTime));
      GUILayout.Label(string.Format("best jump: {0:0.0}m", bestJumpDist));
      
      GUILayout.EndArea();
    }
  }
}

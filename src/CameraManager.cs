/*
 * Picks one camera mode from a table of named, prioritized requests and drives the follow,
 * look-at, orbit and move-to components on the main camera to match it. Callers add or drop
 * requests by name with StartCameraEvent and EndCameraEvent, and each change reruns
 * UpdateCameraState, which finds the winning request and switches components on or off. LateUpdate
 * then eases the follow distance and height each frame for states 0 to 2, while the other states
 * leave motion to whichever component was enabled. UpdateCameraState uses the component references
 * that GameStart caches, so GameStart has to run before the first request.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// One camera request: state picks the mode handled in UpdateCameraState, target is what the camera
/// follows or looks at, duration sets the travel time for states 4 and 5, and priority decides
/// which request wins.
/// </summary>
[Serializable]
  public class CameraData {
    public int state;
    public Transform target;
    public Transform target2;
    public bool timed;
    public float duration;
    public float priority;
    
    public CameraData(int iState, Transform tTarget, Transform tTarget2, bool bTimed, float fDuration, float fPriority) {
      state = iState;
      target = tTarget;
      target2 = tTarget2;
      timed = bTimed;
      duration = fDuration;
      priority = fPriority;
    }
  }

[Serializable]
public class CameraManager : MonoBehaviour {
  
  /// <summary>
  /// Set in Awake; if a second manager wakes, it only logs and then replaces the first.
  /// </summary>
  public static CameraManager instance;
  
  /// <summary>
  /// Event name to CameraData; a name can be held only once at a time.
  /// </summary>
  private Hashtable cameraEvents;
  
  /// <summary>
  /// Distance and height pairs passed to EnableFollow for states 0, 1 and 2 respectively;
  /// SmoothFollowUpdate eases toward them.
  /// </summary>
  public float normalDistance = 6.0F;
  public float normalHeight = 2.2F;
  public float deployDistance = 8.0F;
  public float deployHeight = 2.2F;
  public float connectDistance = 11.0F;
  public float connectHeight = 2.2F;
  
  private Camera mainCam;
  private SmoothFollow mainCamSF;
  private SmoothLookAt mainCamSL;
  private RotateAround mainCamRA;
  private MoveTo mainCamMT;
  
  public float moveToTime = 1.0F;

  public void Awake () {
    if (instance != null) 
      Debug.Log("Error:  Already an instance of a manager.  Should only be one");
    instance = this;
  }
  
  public CameraManager() {
    // Built in the constructor so the table exists before Awake or any event call.
    cameraEvents = new Hashtable();
  }
  
  /// <summary>
  /// Winning request from the last UpdateCameraState, or null when the table was empty; LateUpdate
  /// does nothing while it is null.
  /// </summary>
  private CameraData highestPriority;
  
  /// <summary>
  /// Values actually written to SmoothFollow each frame, stepped toward targetDistance and
  /// targetHeight.
  /// </summary>
  private float currentDistance;
  private float currentHeight;
  
  private float targetDistance;
  private float targetHeight;
  
  /// <summary>
  /// Set by GameOver; afterwards UpdateCameraState returns at once, so requests are still stored
  /// and removed but no longer move the camera.
  /// </summary>
  private bool disabled = false;
  
  // Use this for initialization
  public void Start () {
    OldMessage.instance.Listen("gameloop", this.gameObject);
  }
  
  public void GameOver() {
     // Follow at distance 1 and height 7 before freezing further state changes.
     EnableFollow(1, 7);
    disabled = true;
  }

  public void GameStart() {
    mainCam = Camera.main;
    mainCamSF = (SmoothFollow)mainCam.GetComponent(typeof(SmoothFollow));
    mainCamSL = (SmoothLookAt)mainCam.GetComponent(typeof(SmoothLookAt));
    mainCamRA = (RotateAround)mainCam.GetComponent(typeof(RotateAround));
    mainCamMT = (MoveTo)mainCam.GetComponent(typeof(MoveTo));
  }
  
  public void StartCameraEvent(string eventName, CameraData data) {
    // A duplicate name keeps the existing data and is only logged, but the state is still
    // recomputed.
    if (cameraEvents[eventName] == null) 
      cameraEvents[eventName] = data;
    else
      Debug.Log("Camera Event "+ eventName + " already exists!");
    UpdateCameraState();
  }
  
  public void EndCameraEvent(string eventName) {
    // Unknown names are ignored; the state is recomputed either way.
    if (cameraEvents[eventName] != null) 
      cameraEvents.Remove(eventName);
    UpdateCameraState();
  }
  
  public void UpdateCameraState() {
    if (disabled)
      return;
    
    int prevState;
    // The previous state is read before highestPriority is cleared so states 4 to 6 can tell
    // whether their move is already running.
    if (highestPriority == null)
      prevState = 0;
    else
      prevState = highestPriority.state;
    
    
    highestPriority = null;
    
    // With no requests, highestPriority stays null and the camera components are left as they
    // were.
    if (cameraEvents.Count == 0)
      return;
    
    CameraData data = null;    
    foreach (DictionaryEntry entry in cameraEvents) {
      data = (CameraData)entry.Value;
      // Strict less-than keeps the first entry found on a tie, and Hashtable enumeration order is
      // not defined, so equal priorities give no fixed winner.
      if (highestPriority == null || highestPriority.priority < data.priority)
        highestPriority = data;
    }
    
    /* List of states and events to support:
    0 Normal - smooth follow that target at normal distance and height
    1 Deploy - smooth follow at deploy distance and height
    2 OnConnect - smooth follow at connect distance and height

    3 slow mo - with orbit around target
    
    4 look at, move towards 4 meters to the side of the target and 2 meters up
    5 look at, move towards 5 meters behind the target and 2 meters up
    6 look at, move to about 30 meters ahead of the target at a random side offset and height
    */
    
    int id = highestPriority.state;

    if (id == 0) {
      EnableFollow(normalDistance, normalHeight);
      // Seeds the eased values from the camera's real offset so it glides from where it is; a
      // camera 10 units away eases from 10 toward 6 instead of jumping.
      currentDistance = Vector3.Distance(mainCam.transform.position, highestPriority.target.position);
      currentHeight = mainCam.transform.position.y - highestPriority.target.position.y;
    } else if (id == 1) {
      EnableFollow(deployDistance, deployHeight);
    } else if (id == 2) {
      EnableFollow(connectDistance, connectHeight);
    } else if (id == 3) {
      // Orbit: RotateAround moves the camera while SmoothLookAt keeps it aimed at the target.
      mainCamSF.enabled = false;
      mainCamSL.target = highestPriority.target;
      mainCamSL.damping = 6.0F;
      mainCamSL.enabled = true;
      mainCamRA.target = highestPriority.target;
      mainCamRA.enabled = true;
      mainCamMT.enabled = false;
    } else if (id == 4) {
      // Repeated state 4 keeps the move in progress instead of picking a new destination.
      if (prevState == 4)
        return;
      mainCamSF.enabled = false;
      mainCamSL.target = highestPriority.target;
      mainCamSL.damping = 6.0F;
      mainCamSL.enabled = true;
      mainCamRA.enabled = false;
      // Speed is distance over duration so the trip takes about duration seconds; 20 units with
      // duration 4 gives speed 5.
      mainCamMT.speed = Vector3.Distance(mainCam.transform.position, highestPriority.target.position) / highestPriority.duration;
      // TransformDirection turns the offset into the target's orientation: 4 units to its right
      // and 2 up.
      mainCamMT.dest = highestPriority.target.position + highestPriority.target.TransformDirection(new Vector3(4,2,0));
      // Keeps the destination at least 2 units above the terrain at that point.
      if (mainCamMT.dest.y < Helpers.TerrainHeight(mainCamMT.dest) + 2)
        mainCamMT.dest.y = Helpers.TerrainHeight(mainCamMT.dest) + 2;
      mainCamMT.enabled = true;
    } else if (id == 5) {
      if (prevState == 5)
        return;
      mainCamSF.enabled = false;
      mainCamSL.target = highestPriority.target;
      mainCamSL.damping = 6.0F;
      mainCamSL.enabled = true;
      mainCamRA.enabled = false;
      mainCamMT.speed = Vector3.Distance(mainCam.transform.position, highestPriority.target.position) / highestPriority.duration;
      // 5 units behind the target and 2 up in its own frame.
      mainCamMT.dest = highestPriority.target.position + highestPriority.target.TransformDirection(new Vector3(0,2,-5));
      if (mainCamMT.dest.y < Helpers.TerrainHeight(mainCamMT.dest) + 2)
        mainCamMT.dest.y = Helpers.TerrainHeight(mainCamMT.dest) + 2;
      mainCamMT.enabled = true;
    } else if (id == 6) {
      if (prevState == 6)
        return;
      mainCamSF.enabled = false;
      mainCamSL.target = highestPriority.target;
      mainCamSL.damping = 8.0F;
      mainCamSL.enabled = true;
      mainCamRA.enabled = false;
      // Fixed speed; duration is not used in this state.
      mainCamMT.speed = 1.5F;
      // Integer Random.Range excludes its maximum, so the side offset is -10 to 9, with 30 units
      // ahead.
      mainCamMT.dest = highestPriority.target.position + highestPriority.target.TransformDirection(new Vector3(UnityEngine.Random.Range(-10, 10),0,30));
      // Height is terrain plus a random 2 to 14 plus half the player car's world height.
      mainCamMT.dest.y = Helpers.TerrainHeight(mainCamMT.dest) + UnityEngine.Random.Range(2, 15) + GameLevel.instance.playerCar.transformC.position.y / 2;
      mainCamMT.enabled = true;
    } else {
      Debug.Log("Camera Manager Selection Invalid State: " + highestPriority.state);
    }
  }
  
  /// <summary>
  /// Aims follow and look-at at the current winner, turns off orbit and move-to, and only sets the
  /// targets; the eased values catch up in SmoothFollowUpdate.
  /// </summary>
  void EnableFollow(float distance, float height) {
    mainCamSF.target = highestPriority.target;
    mainCamSF.enabled = true;
    mainCamSL.target = highestPriority.target;
    mainCamSL.damping = 6.0F;
    mainCamSL.enabled = true;
    mainCamRA.enabled = false;
    mainCamMT.enabled = false;
    
    targetDistance = distance;
    targetHeight = height;
  }
  
  // Update is called once per frame
  public void LateUpdate () {
    if (highestPriority == null)
      return;
    
    int id = highestPriority.state;
    if (id == 0) {
      SmoothFollowUpdate();
    } else if (id == 1) {
      SmoothFollowUpdate();
    } else if (id == 2) {
      SmoothFollowUpdate();
    } else if (id == 3) {
      // the rotate around is doing the camera update for these events
      return;
    } else if (id == 4) {
      // moveto takes care of it
      return;
    } else if (id == 5) {
      // moveto takes care of it
      return;
    } else if (id == 6) {
      // moveto takes care of it
      return;
    } else {
      Debug.Log("Camera Manager Update Invalid State: " + highestPriority.state);
    }
    
  }
  
  void SmoothFollowUpdate() {
    // Each frame closes the fraction deltaTime/timeScale of the gap, keeping the rate in real time
    // during slow motion; at timeScale 0.5 and deltaTime 0.02, a gap of 2 shrinks by 0.08.
    currentDistance += (targetDistance - currentDistance) * (Time.deltaTime / Time.timeScale);
    currentHeight += (targetHeight - currentHeight) * (Time.deltaTime / Time.timeScale);
    mainCamSF.distance = currentDistance;
    mainCamSF.height = currentHeight;
  }
}

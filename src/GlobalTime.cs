/*
 * Controls Unity's global time scale through named time events. Each event holds a target speed,
 * and the slowest active event sets desiredTime; with no events it is 1. Update eases
 * Time.timeScale toward desiredTime every frame and can scale fixedDeltaTime with it. When
 * disableAfter is nonzero and has passed, the scale snaps back to 1. Every change to the set of
 * events is broadcast on the "time" channel.
 */
using System;

[Serializable]
[UnityEngine.AddComponentMenu("Global/Time")]
public class GlobalTime : UnityEngine.MonoBehaviour {
	public bool scaleFixedTime = false;
	public float transitionSpeed = 3;
	/// <summary>
	/// Maps an event name to its boxed float speed.
	/// </summary>
	private System.Collections.Hashtable timeEvents = new System.Collections.Hashtable();
	private float initialFixedDeltaTime;
	public float desiredTime;
	private float transition;
	/// <summary>
	/// 0 turns the cutoff off; otherwise it is a game time after which the scale is forced to 1.
	/// </summary>
	public float disableAfter = 0;
	public static GlobalTime instance;
	public void  Awake (){
		if (instance) {
			UnityEngine.Object.Destroy(gameObject);
		} else {
			instance = this;
			transform.parent = null;
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
		}
	}
	public void  Start (){
		initialFixedDeltaTime = UnityEngine.Time.fixedDeltaTime;
		desiredTime = 1;
		transition = transitionSpeed;
	}
	
	public void  Update (){
		if (!UnityEngine.Mathf.Approximately (disableAfter, 0)) {
			if (UnityEngine.Time.time > disableAfter) {
				UnityEngine.Time.timeScale = 1;
				if (scaleFixedTime) {
					UnityEngine.Time.fixedDeltaTime = UnityEngine.Time.timeScale*initialFixedDeltaTime;
				}
			} else {
				// deltaTime is already scaled, so dividing by timeScale gives real frame time. For
				// example, a scale of 1, a target of 0.25, transition 3 and a 0.02 s frame give 1
				// − 0.045 = 0.955.
				UnityEngine.Time.timeScale = (desiredTime - UnityEngine.Time.timeScale)*(UnityEngine.Time.deltaTime / UnityEngine.Time.timeScale)*transition + UnityEngine.Time.timeScale;
				if (scaleFixedTime) {
					UnityEngine.Time.fixedDeltaTime = UnityEngine.Time.timeScale*initialFixedDeltaTime;
				}
			}
		} else {
			UnityEngine.Time.timeScale = (desiredTime - UnityEngine.Time.timeScale)*(UnityEngine.Time.deltaTime / UnityEngine.Time.timeScale)*transition + UnityEngine.Time.timeScale;
			if (scaleFixedTime) {
				UnityEngine.Time.fixedDeltaTime = UnityEngine.Time.timeScale*initialFixedDeltaTime;
			}
		}
	}
	
	public void  StartTimeEvent ( string eventName, float timeSpeed, float transitionSpeed  ){
		// A duplicate name keeps its old speed, but the transition still changes and the target is
		// recomputed.
		if (timeEvents[eventName]== null) {
			timeEvents[eventName] = timeSpeed;
  		} else UnityEngine.Debug.Log("Time Event " + eventName + " already exists!"); 
  		// Passing −1 selects the component's default rate; the parameter hides the field, so
  		// `this` is needed to reach it.
  		if (transitionSpeed != -1) transition = transitionSpeed;  // Override global transition speed
  		else transition = this.transitionSpeed;
		this.UpdateTime();
	}
	
	public void  EndTimeEvent ( string eventName  ){
		if (timeEvents[eventName]== null) {
			UnityEngine.Debug.Log("Time Event " + eventName + " does not exist!"); 
  		} else {	
  			timeEvents.Remove(eventName);
  		}
  		this.UpdateTime();
	}
	
	void  UpdateTime (){
		if (timeEvents.Count == 0) {
			desiredTime = 1;  // No time events; default time !
		} else {
			float lowestTime = float.PositiveInfinity;
			float thisTime;
			foreach (System.Collections.DictionaryEntry thisEvent in timeEvents) {
				thisTime = (float)thisEvent.Value;
				// The slowest event wins; for example, events of 0.5 and 0.2 give 0.2.
				if (thisTime < lowestTime) {
					lowestTime = thisTime;
				}
			}
			if (lowestTime != float.PositiveInfinity) {	
				desiredTime = lowestTime;  // Set the time based on the lowest Time event
			} else UnityEngine.Debug.Log("Time Event Error! Hashtable iteration failed.");
		}
		
		// Send out a message that the timeScale has changed.  Listeners may want to adjust pitch/etc
		OldMessage.instance.Send("time","TimeScaleChanged",desiredTime);
	}
}

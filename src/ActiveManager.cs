/*
 * Switches registered components on and off by their distance to the player car, so that far-off
 * behaviour stops running. Other scripts call Register from their Start. The Start coroutine waits
 * until GameLevel has a player car, then loops forever over the tracked list. Each component
 * beyond thresholdOff is disabled, and each disabled one inside thresholdOn is re-enabled together
 * with its GameObject. The checks are spread over frames by yielding after every objectsPerFrame
 * components.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
public class ActiveManager : MonoBehaviour
{
	public Transform center;
	public float thresholdOn = 210;
	public float thresholdOff = 230;
	public Array track=new Array();
	public int objectsPerFrame = 2;
	
	public static ActiveManager instance;
	
	public void Awake()
	{
		if (instance != null)
			Debug.Log("Error:  Already an instance of a manager.  Should be only one.", this);
		
		instance = this;
	}
	
	public IEnumerator Start()
	{

		while (GameLevel.instance.playerCar == null)
			yield return null;
		
		center = GameLevel.instance.playerCar.transform;
		
		float distance = 0;
		int updateCount = 0;

		// Squared thresholds are compared with sqrMagnitude so no square root is taken, e.g. 210
		// becomes 44100.
		float deactivateSqrDistance = thresholdOff * thresholdOff;
		float activateSqrDistance = thresholdOn * thresholdOn;
		
		while (true)
		{		
			if (track.length == 0)
				yield return null;
			
			foreach (MonoBehaviour component in track.ToBuiltin(typeof(MonoBehaviour)))
			{
				// A destroyed component is dropped, so a list of only destroyed ones empties and
				// the wait above is reached.
				if (component == null)
				{
					track.Remove(component);
					continue;
				}
				
				distance = (component.transform.position - center.position).sqrMagnitude;
				// Between the two thresholds neither branch fires, so a component near one
				// boundary does not toggle every frame.
				if (component.enabled == true && distance > deactivateSqrDistance)
				{
					component.enabled = false;
				}
				else if (component.enabled == false && distance < activateSqrDistance)
				{
					component.gameObject.active = true;
					component.enabled = true;
					
					yield return null;
					
					// This cancels the increment below, so the frame already spent on an
					// activation does not also count against objectsPerFrame.
					updateCount--;
				}
				
				updateCount++;
				if (updateCount >= objectsPerFrame)
				{
					updateCount = 0;
					yield return null;
				}
			}
		}
	}
	
	public void Register(MonoBehaviour component)
	{
		track.Add(component);
	}
	
}

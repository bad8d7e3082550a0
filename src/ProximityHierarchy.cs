/*
 * Registers with ActiveManager and ties the active state of this object's whole hierarchy to this
 * component's enabled state. When the manager re-enables the component, it also sets the object
 * active, and OnEnable then reactivates every child.
 */
using UnityEngine;

[System.Serializable]
public class ProximityHierarchy : MonoBehaviour
{
	public bool startDisabled;
	private bool started;
	
	public ProximityHierarchy()
    {
        startDisabled = true;
        started = false;
    }
	
	public void Start()
	{
		ActiveManager.instance.Register(this);
		started = true;
		
		// With startDisabled, the hierarchy is deactivated as soon as registration is done.
		if (startDisabled)
			OnDisable();
		
	}
	
	public void OnEnable()
	{
		if (started == true)
		{
			gameObject.SetActiveRecursively(true);		
			
		}
	}
	
	public void OnDisable()
	{
		if (gameObject.active == true)
		{
			// The root is deactivated first, then all descendants. After that gameObject.active is
			// false, so a repeated OnDisable does nothing.
			gameObject.active = false;
			gameObject.SetActiveRecursively(false);
		}
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "proximity enabler.psd");
	}
}

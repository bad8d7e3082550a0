/*
 * Registers with ActiveManager and mirrors this component's enabled state onto the active flag of
 * every listed GameObject. While startDisabled holds, the listed objects are deactivated in Start.
 */
using UnityEngine;

[System.Serializable]
public class ProximityGameObject : MonoBehaviour
{
	public GameObject[] gameObjectsToEnable;
	public bool startDisabled;
	private bool started;
	
	public ProximityGameObject()
    {
        startDisabled = true;
        started = false;
    }
	
	public void Start()
	{
		ActiveManager.instance.Register(this);
		started = true;
		
		// OnDisable is called directly, so the listed objects are hidden while this component
		// itself stays enabled.
		if (startDisabled)
			OnDisable();
	}
	
	public void OnEnable()
	{
		if (started == true)
		{
			foreach(GameObject go in gameObjectsToEnable)
				go.active = true;
		}
	}
	
	/// <summary>
	/// Runs only while this GameObject is active, so deactivating it does not also deactivate the
	/// listed objects.
	/// </summary>
	public void OnDisable()
	{
		if (gameObject.active)
		{
			foreach(GameObject go in gameObjectsToEnable)
				go.active = false;
		}
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "proximity enabler.psd");
	}
}

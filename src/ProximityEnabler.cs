/*
 * Lets ActiveManager switch a whole set of behaviours by toggling just this one. When this
 * component is enabled or disabled, it copies that state to the renderer and to every listed
 * behaviour.
 */
using UnityEngine;

[System.Serializable]
public class ProximityEnabler : MonoBehaviour
{
	public Behaviour[] componentsToEnable;
	private bool started;
	
	public ProximityEnabler()
    {
        started = false;
    }
	
	public void Start()
	{
		ActiveManager.instance.Register(this);
		started = true;
	}
	
	public void OnEnable()
	{
		// OnEnable can run before Start, so the targets are left alone until Start has registered
		// this component.
		if (started == true)
		{
			if (renderer != null)
				renderer.enabled = true;
			
			foreach(Behaviour component in componentsToEnable)
				component.enabled = true;
		}
	}
	
	public void OnDisable()
	{
		// Only a disable of this component itself is passed on; while the GameObject is active the
		// targets are switched off.
		if (gameObject.active == true)
		{
			if (renderer != null)
				renderer.enabled = false;
			
			foreach(Behaviour component in componentsToEnable)
				component.enabled = false;
		}
	}
}

/*
 * Keeps a table from listener-type strings to lists of GameObjects and forwards a named method
 * call with a value to every live object on one list. Awake publishes the component as the static
 * instance, so other scripts should call Listen after it runs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class OldMessage : MonoBehaviour
{
	public Hashtable listeners;
	public static OldMessage instance;
	
	
	public OldMessage()
	{
		listeners = new Hashtable();
	}
	
	public void Awake ()
	{
		if (instance != null)
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		instance = this;
	}	
	
	public void Listen(string listenerType, GameObject go)
	{
		if (listeners[listenerType] == null)
			listeners[listenerType] = new ArrayList();
		ArrayList list = (ArrayList) listeners[listenerType];
		if (!list.Contains(go))
			list.Add(go);
	}
	
	public void StopListen(string listenerType, GameObject go)
	{
		ArrayList list = (ArrayList) listeners[listenerType];
		if (list != null)
			list.Remove(go);
	}
	
	public void Send(string listenerType, string methodName, object value)
	{
		if (listeners[listenerType] != null)
		{
			foreach(GameObject go in (ArrayList) listeners[listenerType])
			{
				// Delivery happens only when the Boo runtime treats value as true, and destroyed
				// GameObjects are skipped but stay in the list.
				if (go && Boo.Lang.Runtime.RuntimeServices.ToBool(value))
					go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

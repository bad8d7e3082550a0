using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Central messenger class. Use this to listen for messages of a given type.
/// When a message is sent, the function "_" + the message class name without
/// its "Message" prefix will be called with the message as an argument.
/// For example, send a MessageFoo with the type "foo" and all objects listening
/// to "foo" will have their _Foo-function called.
/// </summary>
[System.Serializable]
[AddComponentMenu("Library/Messenger")]
public class Messenger : MonoBehaviour {
	public Hashtable listeners = new Hashtable();
	private Hashtable messageTypeCount = new Hashtable();
	
	public static Messenger instance;
	public static Messenger use;

	public void Awake () {
		// Only the first instance registers; later copies destroy their own GameObject.
		if (instance == null) {
			instance = this;
			use = this;
		}
		else {
			Destroy(gameObject);
		}
		// Runs even on a duplicate that is being destroyed.
		DontDestroyOnLoad(this);
	}
	
	
	public void Listen ( string listenerType, GameObject go ) {
		if (listeners[listenerType] == null)
			listeners[listenerType] = new ArrayList();
		
		ArrayList list = (ArrayList)listeners[listenerType];
		// A GameObject is stored once per type, so repeated Listen calls do not cause duplicate
		// deliveries.
		if (!list.Contains(go))
			list.Add(go);
	}
	
	
	public void Listen ( string listenerType, Component component ) {
		Listen(listenerType, component.gameObject);
	}
	
	
	public void StopListen ( string listenerType, GameObject go ) {
		ArrayList list = (ArrayList)listeners[listenerType];
		if (list != null)
			list.Remove(go);
	}
	
	
	public void Send ( Message msg ) {
		if (Global.instance.debug) {
			Helpers.HashtableAddTo(messageTypeCount, msg.listenerType, 1);
		}
		
		
		ArrayList list = (ArrayList)listeners[msg.listenerType];
		if (list != null) {
			// Destroyed listeners test false and are removed in place; i is decremented so the
			// next entry is not skipped.
			for (int i = 0; i < list.Count; i++) {
				GameObject go = (GameObject)list[i];
				if (go)
					go.SendMessage(msg.functionName, msg, SendMessageOptions.DontRequireReceiver);
				else {
					list.RemoveAt(i);
					i--;
				}
			}
		}
	}
	
	
	public void Update () {
		// Without debug, the component disables itself on its first frame and the counts are never
		// shown.
		if (!Global.instance.debug) {
			enabled = false;
			return;
		}
	
		foreach (string key in Helpers.GetSortedHashtableKeys(messageTypeCount)) {
			DebugWatch.Add("Messenger", key, messageTypeCount[key]);
		}
	}
}

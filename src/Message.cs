using UnityEngine;

/// <summary>
/// Base class for a message.
/// </summary>
[System.Serializable]
public class Message  {
	public string listenerType;
	public string functionName;
	
	public Message ( string type ) {
		listenerType = type;
		// Substring(7) strips the seven-character "Message" prefix, so a class name must start
		// with it.
		functionName = "_" + GetType().ToString().Substring(7); // _ + "Message" removed
	
		// Sending happens during construction, so any subclass fields set later are not yet set
		// when handlers run.
		Messenger.instance.Send(this);
	}
}

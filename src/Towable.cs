using UnityEngine;

/// <summary>
/// Something the tow chain can hold: the chain end it hangs on, and when and where it was thrown.
/// </summary>
[System.Serializable]
public class Towable : MonoBehaviour {
	public TowEnd connected;
	public bool dead = false;
	public float thrownTime = 0;
	public Vector3 thrownFrom;

	public bool IsOnChain () {
		return connected != null;
	}

	/// <summary>
	/// Lets go of its tow end and leaves that end's list.
	/// </summary>
	public void DisconnectAll () {
		if (connected != null)
			connected.connected.Remove(this);
		connected = null;
	}
}

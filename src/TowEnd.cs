using System.Collections;
using UnityEngine;

/// <summary>
/// An end of the tow chain: the chain it belongs to (none once torn off), the Towables on it, whether
/// it lies at rest, and where it was fired from.
/// </summary>
[System.Serializable]
public class TowEnd : MonoBehaviour {
	public TowChain towChain;
	public ArrayList connected = new ArrayList();
	public bool rest = false;
	public Vector3 firedFrom;
}

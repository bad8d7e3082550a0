using UnityEngine;

/// <summary>
/// A link of the tow chain, laid each fixed step at its place on the line from the chain's attach
/// point to its end; a raptor killed by one is clotheslined.
/// </summary>
[System.Serializable]
public class TowPiece : MonoBehaviour {
	public TowChain towChain;
	// Where on the line it lies, from 0 at the attach point to 1 at the end.
	public float along;

	public void FixedUpdate() {
		transform.position = Vector3.Lerp(towChain.attach.position, towChain.end.transform.position, along);
	}
}

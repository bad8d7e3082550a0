using UnityEngine;

/// <summary>
/// A piece of a towable body, pointing at the body's Towable.
/// </summary>
[System.Serializable]
public class TowableChild : MonoBehaviour {
	public Towable towable;
}

using UnityEngine;

/// <summary>
/// The tow chain the scoring and sound code look up; what fires it is not part of these sources.
/// </summary>
[System.Serializable]
public class TowChain : MonoBehaviour {
}

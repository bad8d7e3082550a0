using UnityEngine;

/// <summary>
/// A link of the tow chain; a raptor killed by one is clotheslined.
/// </summary>
[System.Serializable]
public class TowPiece : MonoBehaviour {
}

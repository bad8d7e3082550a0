// Stand-in for the engine's frames-per-second counter script: a plain component, only its type is used.
using UnityEngine;

public class FPSCounter : MonoBehaviour { }

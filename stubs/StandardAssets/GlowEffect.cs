// Stand-in for the engine's glow image effect: a plain component, since nothing is rendered here.
using UnityEngine;

public class GlowEffect : MonoBehaviour { }

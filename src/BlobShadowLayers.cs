using UnityEngine;

[System.Serializable]
public class BlobShadowLayers : MonoBehaviour
{
 public void Start()
 {
  Projector proj = (Projector)GetComponent(typeof(Projector));
  // The projector skips every layer except 9, so the shadow falls only on layer 9.
  proj.ignoreLayers = ~(1 << 9);
 }
}

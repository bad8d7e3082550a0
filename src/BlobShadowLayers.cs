using UnityEngine;

[System.Serializable]
public class BlobShadowLayers : MonoBehaviour
{
 public void Start()
 {
  Projector proj = (Projector)GetComponent(typeof(Projector));
  // The projector skips every layer except receiveProjections, so the shadow falls only there.
  proj.ignoreLayers = ~(1 << Layers.receiveProjections);
 }
}

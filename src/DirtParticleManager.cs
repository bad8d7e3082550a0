using UnityEngine;

[System.Serializable]
public class DirtParticleManager : MonoBehaviour
{
 public ParticleEmitter emitterA;
 public ParticleEmitter emitterB;
 private YWheel wheel;
 
 public void Start()
 {
  wheel = (YWheel) transform.parent.GetComponent(typeof(YWheel));
 }
 
 /// <summary>
 /// Dirt is thrown only when the wheel is grounded, moving faster than 1 in either direction, and
 /// touching a collider on the terrain layer.
 /// </summary>
 public void Update()
 {
  bool emitState = false;
  
  if(wheel.isGrounded())
  {
   if(Mathf.Abs(wheel.speed) > 1)
   {
    if(wheel.getHitInfo().collider.gameObject.layer == Layers.terrain)
     emitState = true;
    else
     emitState = false;
   }
   else
    emitState = false;
  }
  
  emitterA.emit = emitState;
  emitterB.emit = emitState;
 }
}

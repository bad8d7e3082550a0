/*
 * Sets the particle renderer's UV animation cycles from the time scale. The first value comes from
 * GlobalTime's desired time at Start, and the script listens on the "time" channel until it is
 * disabled.
 */
using UnityEngine;

[System.Serializable]
public class FeatherParticleCycles : MonoBehaviour
{
 private ParticleRenderer partRend;
 
 public void Start()
 {
  partRend = (ParticleRenderer) GetComponent(typeof(ParticleRenderer));
  
  if(!partRend) Debug.Log("EPIC FAIL");
  
  OldMessage.instance.Listen("time", gameObject);
  TimeScaleChanged(GlobalTime.instance.desiredTime);
 }
 
 public void TimeScaleChanged(float timeScale)
 {
  // A time scale below 0.5 gives 70 cycles; any other value gives 30.
  if(timeScale < 0.5f)
   partRend.uvAnimationCycles = 70;
  else
   partRend.uvAnimationCycles = 30;
 }
 
 public void OnDisable()
 {
  OldMessage.instance.StopListen("time", gameObject);
 }
}

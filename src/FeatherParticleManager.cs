/*
 * Listens on the "enemy" channel and, for each killed raptor, spawns a feather emitter on its
 * ragdoll, with the burst size and length scaled by the impact.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FeatherParticleManager : MonoBehaviour
{
 public ParticleEmitter emitterPrefab;
 
 public void Start()
 {
  OldMessage.instance.Listen("enemy", gameObject);
 }
 
 public IEnumerator EnemyKilled(MessageRaptorDeath msg)
 {
  float timeScale = Helpers.PercentInRange(msg.impact, 13, 55);
  ParticleEmitter tempEmitter = (ParticleEmitter) Instantiate(emitterPrefab, 
   msg.position+(Vector3.up/2), Quaternion.identity);
  tempEmitter.transform.parent = msg.ragdoll.transform;
  tempEmitter.emit = true;
  // The emission rates grow with timeScale: at 0.5 the minimum is 120 and the maximum is 170.
  tempEmitter.minEmission = (timeScale*100)+70;
  tempEmitter.maxEmission = tempEmitter.minEmission+50;
  // Emission stops after timeScale seconds, and the emitter stays parented to the ragdoll.
  yield return new WaitForSeconds(timeScale*1);
  tempEmitter.emit = false;
 }
}

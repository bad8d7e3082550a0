/*
 * At startup, places one copy of particlePrefab at each of the four wheels, shifted by
 * positionOffset in world space and turned to match the wheel. Each copy is then parented to its
 * wheel so it moves with it.
 */
using UnityEngine;

[System.Serializable]
public class DirtParticleInstantiate : MonoBehaviour
{
 public YWheel wheelFL;
 public YWheel wheelFR;
 public YWheel wheelRL;
 public YWheel wheelRR;
 public GameObject particlePrefab;
 public Vector3 positionOffset;
 
 public void Start()
 {
  GameObject tempParticle = null;
  
  tempParticle = (GameObject)Instantiate(particlePrefab, wheelFL.transform.position+positionOffset, wheelFL.transform.rotation);
  // Setting the parent keeps the world pose just given, so the offset is not applied a second time
  // in wheel space.
  tempParticle.transform.parent = wheelFL.transform;
  
  tempParticle = (GameObject)Instantiate(particlePrefab, wheelFR.transform.position+positionOffset, wheelFR.transform.rotation);
  tempParticle.transform.parent = wheelFR.transform;
  
  tempParticle = (GameObject)Instantiate(particlePrefab, wheelRL.transform.position+positionOffset, wheelRL.transform.rotation);
  tempParticle.transform.parent = wheelRL.transform;
  
  tempParticle = (GameObject)Instantiate(particlePrefab, wheelRR.transform.position+positionOffset, wheelRR.transform.rotation);
  tempParticle.transform.parent = wheelRR.transform;
 }
}

/*
 * On game over, waits half a second, spawns a particle effect attached to this object and swaps in
 * a death material fading to black, then detaches the particles, stops their emission and hides
 * the renderer.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class DriverGameOver : MonoBehaviour {


  public void Start() {
    OldMessage.instance.Listen("gameloop", this.gameObject);
  }
  
  public IEnumerator GameOver() {
    
    yield return new WaitForSeconds(0.5F);
    ParticleEmitter catcherDeathParticle = (ParticleEmitter)Instantiate(GameLevel.instance.prefabCatcherParticles, transform.position, transform.rotation);
    catcherDeathParticle.transform.parent = transform;
    renderer.material = GlobalGame.instance.materialCatcherDeath;
    Color original = renderer.material.color;
    Color finish = Color.black;
    float timer = 0;
    while (timer < 1) {
      renderer.material.color = Color.Lerp(original, finish, timer);
      // Adding half of deltaTime makes the fade take about 2 seconds of scaled time.
      timer += (0.5F * Time.deltaTime);
      yield return null;
    }
    catcherDeathParticle.transform.parent = null;
    catcherDeathParticle.emit = false;
    renderer.enabled = false;
    yield break;
  }
}

/*
 * Parents the creature to a path node and alternates a looping glide with random bursts of flaps
 * queued through the Animation component.
 */
using System;
using UnityEngine;

[Serializable]
public class PteranodonAnimator : MonoBehaviour {

  public float minGlideTime = 3.0F;
  public float maxGlideTime = 10.0F;
  public int maxFlapsInARow = 5;
  public Transform pathNode;
  
  private float timeToEndGlide;
  private float waitForNextFlap;
  private int numberOfFlaps;
  private bool isFlapping = false;
  
  private AnimationState animFlap;
  private AnimationState animGlide;
  
  private Animation animationC;

  public void Start () {
    animationC = animation;
    
    transform.parent = pathNode;
    transform.localPosition = Vector3.zero;
    transform.localRotation = Quaternion.identity;
    
    animationC["glide"].wrapMode = WrapMode.Loop;
    
    // Flap plays once on layer 10, above glide, so it overrides glide while playing.
    animationC["flap"].layer = 10;
    animationC["flap"].wrapMode = WrapMode.Once;
  }

  public void Update () {
    if (Time.time >= timeToEndGlide) {
      // Integer Random.Range excludes its maximum, so with 5 this gives 0 to 4 flaps; 0 means
      // glide only.
      numberOfFlaps = UnityEngine.Random.Range(0, maxFlapsInARow);
      // Next change after the flaps plus a random glide; 2 flaps of 1 second plus a 5 second glide
      // gives 7 seconds. The deadline starts at 0, so the first Update schedules at once.
      timeToEndGlide = Time.time + (numberOfFlaps * animationC["flap"].length) + UnityEngine.Random.Range(minGlideTime, maxGlideTime);
      for (int i = 0; i < numberOfFlaps; i++) {
        animationC.CrossFadeQueued("flap", 0.0F);
      }
      animationC.CrossFadeQueued("glide", 1.0F);
    }
  }
}

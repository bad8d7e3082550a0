/*
 * Poses a jeep's visible suspension each frame from wheel target transforms. Axles are placed
 * midway between paired wheel targets and turned toward the left target, and drive rods, arms,
 * coils and struts are aimed with LookAt so linked parts stay joined as the wheels move. Steering
 * pieces copy physicsWheel's rotation and the visible wheels copy the left targets' rotations.
 * Only the listed transforms are moved; this object's own axes supply the up hints.
 */
using System;
using UnityEngine;

[Serializable]
public class JeepSuspensionAnimator : MonoBehaviour {

  public Transform frontLeftWheelTarget;
  public Transform frontRightWheelTarget;
  public Transform rearLeftWheelTarget;
  public Transform rearRightWheelTarget;
  
  public Transform frontLeftWheel;
  public Transform frontRightWheel;
  public Transform rearLeftWheel;
  public Transform rearRightWheel;
 
  public Transform leftTurning;
  public Transform rightTurning;
  
  public Transform physicsWheel;
  
  public Transform frontDriveRod;
  public Transform frontDriveRodTarget;
  public Transform rearDriveRod;
  
  public Transform frontAxle;
  
  public Transform frontLeftCoilTop;
  public Transform frontLeftCoilBottom;
  public Transform frontLeftStrutTop;
  public Transform frontLeftStrutBottom;
  
  public Transform frontRightCoilTop;
  public Transform frontRightCoilBottom;
  public Transform frontRightStrutTop;
  public Transform frontRightStrutBottom;
  
  public Transform rearAxle;
  
  public Transform rearLeftCoilTop;
  public Transform rearLeftCoilBottom;
  public Transform rearLeftStrutTop;
  public Transform rearLeftStrutBottom;
  
  public Transform rearRightCoilTop;
  public Transform rearRightCoilBottom;
  public Transform rearRightStrutTop;
  public Transform rearRightStrutBottom;
  
  public Transform frontLeftArm;
  public Transform frontLeftArmTarget;
  
  public Transform frontRightArm;
  public Transform frontRightArmTarget;
  
  public Transform rearLeftArm;
  public Transform rearLeftArmTarget;
  
  public Transform rearRightArm;
  public Transform rearRightArmTarget;
  
  /// <summary>
  /// Cached own transform; its up, forward and right axes are the up hints for LookAt.
  /// </summary>
  private Transform transformC;

  public void Start () {
    transformC = transform;
  }
  
  public void Update () {
    frontAxle.position = Vector3.Lerp(frontLeftWheelTarget.position, frontRightWheelTarget.position, 0.5F);
    // Points the axle along its length toward the left wheel, keeping its roll tied to the body's
    // up.
    frontAxle.LookAt(frontLeftWheelTarget, transformC.up);
    
    rearAxle.position = Vector3.Lerp(rearLeftWheelTarget.position, rearRightWheelTarget.position, 0.5F);
    rearAxle.LookAt(rearLeftWheelTarget, transformC.up);
    
    frontDriveRod.LookAt(frontDriveRodTarget, transformC.up);
    // Rear rod aims at the rear axle so it follows the axle as it moves.
    rearDriveRod.LookAt(rearAxle, transformC.up);
    
    frontLeftArm.LookAt(frontLeftArmTarget, transformC.forward);
    
    // Top and bottom halves aim at each other, so each stays on the line between its mounts as the
    // gap changes.
    frontLeftCoilTop.LookAt(frontLeftCoilBottom, transformC.forward);
    frontLeftCoilBottom.LookAt(frontLeftCoilTop, transformC.forward);
    frontLeftStrutTop.LookAt(frontLeftStrutBottom, transformC.forward);
    frontLeftStrutBottom.LookAt(frontLeftStrutTop, transformC.forward);
    
    frontRightArm.LookAt(frontRightArmTarget, transformC.forward);
    
    frontRightCoilTop.LookAt(frontRightCoilBottom, transformC.forward);
    frontRightCoilBottom.LookAt(frontRightCoilTop, transformC.forward);
    frontRightStrutTop.LookAt(frontRightStrutBottom, transformC.forward);
    frontRightStrutBottom.LookAt(frontRightStrutTop, transformC.forward);
    
    // The rear arms aim at each other, and the direction to each arm's own target is its up hint,
    // tilting it toward that target.
    rearLeftArm.LookAt(rearRightArm, rearLeftArmTarget.position - rearLeftArm.position);
    
    // Rear coils and struts use the body's right axis as the up hint instead of forward.
    rearLeftCoilTop.LookAt(rearLeftCoilBottom, transformC.right);
    rearLeftCoilBottom.LookAt(rearLeftCoilTop, transformC.right);
    rearLeftStrutTop.LookAt(rearLeftStrutBottom, transformC.right);
    rearLeftStrutBottom.LookAt(rearLeftStrutTop, transformC.right);
    
    rearRightArm.LookAt(rearLeftArm, rearRightArmTarget.position - rearRightArm.position);
    
    rearRightCoilTop.LookAt(rearRightCoilBottom, transformC.right);
    rearRightCoilBottom.LookAt(rearRightCoilTop, transformC.right);
    rearRightStrutTop.LookAt(rearRightStrutBottom, transformC.right);
    rearRightStrutBottom.LookAt(rearRightStrutTop, transformC.right);
    
    // Both steering pieces take the physics wheel's rotation.
    leftTurning.rotation = rightTurning.rotation = physicsWheel.rotation;
    
    // Each side copies its left target, so both front wheels share one rotation and both rear
    // wheels another.
    frontLeftWheel.rotation = frontRightWheel.rotation = frontLeftWheelTarget.rotation;
    rearLeftWheel.rotation = rearRightWheel.rotation = rearLeftWheelTarget.rotation;
  }

}

/*
 * Plays driver animations from player input. Each frame, Update crossfades to turnLeft, turnRight
 * or reverse from the Steering and Speed axes, and falls back to idle when none of them applies.
 * Start also subscribes to the enemy and catcher messages, whose handlers play victory after a
 * delay.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DriverAnimator : MonoBehaviour
{
	private AnimationState driverTurnLeft;
	private AnimationState driverTurnRight;
	private AnimationState driverReverse;	
	private bool animTriggered = false;
	
	
	public void Start()
	{
		// On layer 10, victory plays over the base-layer turn and idle blends and runs once.
		animation["victory"].layer = 10;
		animation["victory"].wrapMode = WrapMode.Once;
		
		driverTurnLeft = animation["turnLeft"];
		driverTurnRight = animation["turnRight"];
		driverReverse = animation["reverse"];
		
		// ClampForever holds the last frame of a turn or reverse for as long as the input keeps it
		// crossfaded in.
		driverTurnLeft.wrapMode = WrapMode.ClampForever;
		driverTurnRight.wrapMode = WrapMode.ClampForever;
		driverReverse.wrapMode = WrapMode.ClampForever;
		
		animation["idle"].weight = 50;
		
		driverTurnLeft.weight = 1;
		driverTurnRight.weight = 1;
		driverReverse.weight = 5;
		
		OldMessage.instance.Listen("enemy", gameObject);
		OldMessage.instance.Listen("catcher", gameObject);
	}
	
	public void Update()
	{
		float steer = Input.GetAxis("Steering");
		
		if (steer < 0)
		{
			animation.CrossFade("turnLeft");
			animTriggered = true;
		}
		
		if (steer > 0)
		{
			animation.CrossFade("turnRight");
			animTriggered = true;
			
		}
		
		float speed = Input.GetAxis("Speed");
		
		if (speed < 0)
		{
			animation.CrossFade("reverse");
			animTriggered = true;
		}
		
		// Idle is chosen only when no input set the flag this frame; the flag is then cleared for
		// the next frame.
		if (animTriggered == false)
			animation.CrossFade("idle");
		
		animTriggered = false;
		
	}
		
	public IEnumerator EnemyKilled(MessageRaptorDeath msg)
	{
		yield return new WaitForSeconds(2.25f);
		
		animation.CrossFade("victory");
		animTriggered = true;
	}
	
	public IEnumerator MessageCatcher(MessageCatcher msg)
	{
		yield return new WaitForSeconds(1);
		animation.CrossFade("victory");
		animTriggered = true;
	}
}

/*
 * Reports a stunt rotation, keeping both its signed value and its magnitude.
 */
using System;
using UnityEngine;

[Serializable]
public class MessageStuntRotation
{
	public float rotation;
	public float rotationAbs;

	public MessageStuntRotation(float rotation)
	{
		this.rotation = rotation;
		// Drops the sign, so -360 and 360 both give 360.
		rotationAbs = Mathf.Abs(rotation);
	}
}

/*
 * Reports a two-wheel stunt's time and distance, and whether it set a best.
 */
using System;

[Serializable]
public class MessageStunt2Wheel
{
	public float time;
	public bool best;
	public float distance;

	public MessageStunt2Wheel(float fTime, bool bBest, float distance)
	{
		time = fTime;
		best = bBest;
		this.distance = distance;
	}
}

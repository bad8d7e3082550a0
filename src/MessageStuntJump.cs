/*
 * Reports a jump's air time and distance, each with a flag for whether it was a best.
 */
using System;

[Serializable]
public class MessageStuntJump
{
	public float airTime;
	public bool bestAirTime;
	public float distance;
	public bool bestDistance;

	/// <summary>
	/// The arguments come as both values, then both flags, which differs from the field order.
	/// </summary>
	public MessageStuntJump(float fAirTime, float fDistance, bool bBestAirTime, bool bBestDistance)
	{
		airTime = fAirTime;
		distance = fDistance;
		bestAirTime = bBestAirTime;
		bestDistance = bBestDistance;
	}
}

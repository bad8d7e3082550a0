using System;
using Boo.Lang.Runtime;

[Serializable]
public class MessageStuntJump
{
	public  float airTime;
	public  bool bestAirTime;
	public  float distance;
	public  bool bestDistance;

	public MessageStuntJump(float fAirTime, float fDistance, bool bBestAirTime, object bBestDistance)
	{
		airTime = fAirTime;
		distance = fDistance;
		bestAirTime = bBestAirTime;
		// This flag arrives boxed as object and is unboxed here.
		bestDistance = RuntimeServices.UnboxBoolean(bBestDistance);
	}
}

/*
 * Holds layer numbers and builds bitmasks from them, setting bit n for each layer n. For example,
 * {10, 12} gives 1024 + 4096 = 5120.
 */
using System;

[Serializable]
public class Layers : UnityEngine.MonoBehaviour {
	
	//-------------------------------
	// 'Constants'
	//-------------------------------
	public static int ignoreRaycast = 2;
	public static int receiveProjections = 9;
	public static int terrain = 10;
	public static int jeep = 12;
	public static int trees = 14;
	
	
	//-------------------------------
	// Helpers
	//-------------------------------
	public static UnityEngine.LayerMask CreateInclusiveMask (int[] layers  ){
		int mask = 0;
		for (int i = 0; i < layers.Length; i++) {
			mask |= 1 << layers[i];
		}
		return mask;
	}
	
	public static UnityEngine.LayerMask CreateExclusiveMask (int[] layers  ){
		int mask = 0;
		for (int i = 0; i < layers.Length; i++) {
			mask |= 1 << layers[i];
		}
		// The inverted mask matches every layer except the listed ones.
		return ~mask;
	}
}

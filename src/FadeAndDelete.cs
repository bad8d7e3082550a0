/*
 * Waits for delay seconds, fades the material's alpha from 1 toward 0 over fadeTime, then destroys
 * the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class FadeAndDelete : MonoBehaviour {
	public float delay = 0;
	public float fadeTime = 1;
	public bool useRealTime = false;
	
	public IEnumerator Start () {
		yield return new WaitForSeconds(delay);
		// With useRealTime, dividing by timeScale undoes time scaling.
		for(float f = 0; f < fadeTime; f += (useRealTime ? Time.deltaTime / Time.timeScale : Time.deltaTime)) {
			float a = 1 - f / fadeTime;
			Color c = renderer.material.color;
			c.a = a;
			renderer.material.color = c;

			yield return null;
		}
		
		Destroy(gameObject);
		yield break;
	}
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Slides each text onto the screen, holds it a moment and slides it off, one after another.
/// </summary>
[System.Serializable]
public class SliderManager : MonoBehaviour {
	public float slideTime = 0.25f;
	public float holdTime = 1.5f;

	private ArrayList queue = new ArrayList();
	private SliderData showing;
	private float shownFor;

	public static SliderManager instance;

	public void Awake () {
		if (instance != null)
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		instance = this;
	}

	public void NewSliderEvent (SliderData data) {
		if (data.interrupt) {
			queue.Clear();
			showing = null;
		}
		queue.Add(data);
	}

	public void Update () {
		// Real seconds, so a text does not linger in slow motion.
		if (showing != null && Time.timeScale > 0)
			shownFor += Time.deltaTime / Time.timeScale;
		if (showing != null && shownFor > holdTime + 2 * slideTime)
			showing = null;
		if (showing == null && queue.Count > 0) {
			showing = (SliderData)queue[0];
			queue.RemoveAt(0);
			shownFor = 0;
		}
	}

	public void OnGUI () {
		if (showing == null) return;
		GUI.matrix = Global.instance.guiMatrix;
		// The text comes in from the right edge, stops, and goes out to the left.
		float x = 350;
		if (shownFor < slideTime)
			x = Mathf.Lerp(1000, 350, shownFor / slideTime);
		else if (shownFor > slideTime + holdTime)
			x = Mathf.Lerp(350, -300, (shownFor - slideTime - holdTime) / slideTime);
		GUIStyle style = showing.style != null ? showing.style : GUI.skin != null ? GUI.skin.label : null;
		GUI.Label(new Rect(x, 200, 300, 60), showing.content, style);
	}
}

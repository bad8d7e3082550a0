using UnityEngine;

/// <summary>
/// One text for the SliderManager. An interrupting text replaces the queue; a null style draws with
/// the skin's label.
/// </summary>
[System.Serializable]
public class SliderData {
	public GUIContent content;
	public bool interrupt;
	public GUIStyle style;

	public SliderData (GUIContent content, bool interrupt, GUIStyle style) {
		this.content = content;
		this.interrupt = interrupt;
		this.style = style;
	}
}

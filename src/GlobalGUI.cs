/*
 * Keeps a single GUI style holder alive across scene loads and builds derived button and label
 * styles from the global default skin. A duplicate destroys its own object in Awake. If there is
 * no skin, Start leaves the inspector values in place.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GlobalGUI : MonoBehaviour {
	public GUIStyle styleButtonDisabled;
	public GUIStyle styleButtonLeft;
	public GUIStyle styleButtonLeftDisabled;
	public GUIStyle styleLabelCentered;
	public GUIStyle styleLabelRight;
	
	public static GlobalGUI instance;
	public static GlobalGUI use;
	
	public void  Awake (){
		if (instance) Destroy(gameObject);
		else{
			instance = this;
			use = this;
			// DontDestroyOnLoad applies only to root objects, so the object is unparented first.
			transform.parent = null;
			DontDestroyOnLoad(gameObject);
		}
	}
	
	public void  Start (){
		GUISkin skin = Global.instance.defaultSkin;
		if (!skin) return;
		// Copying the skin's style means the gray text and alignment changes do not alter the skin
		// itself.
		styleButtonDisabled = new GUIStyle(skin.button);
		styleButtonDisabled.normal.textColor = Color.gray;
		styleButtonLeft = new GUIStyle(skin.button);
		styleButtonLeft.alignment = TextAnchor.UpperLeft;
		styleButtonLeftDisabled = new GUIStyle(styleButtonLeft);
		styleButtonLeftDisabled.normal.textColor = Color.gray;
		
		// labels
		styleLabelCentered = new GUIStyle(skin.label);
		styleLabelCentered.alignment = TextAnchor.LowerCenter;
		styleLabelRight = new GUIStyle(skin.label);
		styleLabelRight.alignment = TextAnchor.MiddleRight;
	}
}

using UnityEngine;

[System.Serializable]
public class Global : MonoBehaviour {
	public bool debug = false;
	public bool muteSound = false;
	public bool isSandbox = false;
	public GUISkin defaultSkin;

	public static Global instance;
	public static Global use;

	/// <summary>
	/// The GUI is laid out in a fixed 1000 by 750 space; this scales it to the screen.
	/// </summary>
	public Matrix4x4 guiMatrix {
		get { return Matrix4x4.Scale(new Vector3(Screen.width / 1000f, Screen.height / 750f, 1)); }
	}

	public void Awake () {
		if (instance) Destroy(gameObject);
		else {
			instance = this;
			use = this;
			transform.parent = null;
			DontDestroyOnLoad(gameObject);
		}
	}
}

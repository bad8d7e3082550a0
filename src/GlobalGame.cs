using UnityEngine;

[System.Serializable]
public class GlobalGame : MonoBehaviour {
	/// <summary>
	/// Starts the round at once, without the title screen.
	/// </summary>
	public static bool skipIntro = false;

	public YCar prefabJeepNormal;
	public RaptorController prefabRaptor1;
	public BlobShadowFollow prefabShadow;
	public BlobShadowFollow prefabShadowRaptor;
	public Material materialCatcherDeath;

	public static GlobalGame instance;

	public void Awake () {
		if (instance != null)
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		instance = this;
	}
}

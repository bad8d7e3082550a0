using System.Collections;
using UnityEngine;

/// <summary>
/// A watch list of named values in groups. Begin opens a group for the plain Add calls, End closes
/// it; the component draws the list while Global debug is on.
/// </summary>
[System.Serializable]
[AddComponentMenu("Library/Debug Watch")]
public class DebugWatch : MonoBehaviour {
	private static Hashtable groups = new Hashtable();
	private static string current = "Watch";

	public static void Begin (string header) {
		current = header;
	}

	public static void End () {
		current = "Watch";
	}

	public static void Add (string name, object value) {
		Add(current, name, value);
	}

	public static void Add (string group, string name, object value) {
		if (groups[group] == null) groups[group] = new Hashtable();
		((Hashtable)groups[group])[name] = value;
	}

	public void OnGUI () {
		if (!Global.instance.debug) return;
		GUILayout.BeginArea(new Rect(0, 0, 300, Screen.height));
		foreach (string group in Helpers.GetSortedHashtableKeys(groups)) {
			GUILayout.Label(group, "box");
			Hashtable values = (Hashtable)groups[group];
			foreach (string name in Helpers.GetSortedHashtableKeys(values))
				GUILayout.Label(name + ": " + values[name]);
		}
		GUILayout.EndArea();
	}
}

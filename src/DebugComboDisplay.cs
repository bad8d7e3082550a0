/*
 * Draws a debug overlay for the shared ScoreKeeper, one row per combo with its name, current count
 * and remaining time. Start fetches the keeper and disables this component if none exists, so
 * OnGUI is not called.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Library/Scoring/Debug Combo Display")]
public class DebugComboDisplay : MonoBehaviour
{
	private ScoreKeeper keeper;

	public void Start() {
		keeper = ScoreKeeper.instance;

		if (!keeper) {
			Debug.LogError("DebugComboDisplay couldn't find the ScoreKeeper!", this);
			enabled = false;
		}
	}

	public void OnGUI() {
		GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
		// Flexible space above the rows pushes them to the bottom of the screen.
		GUILayout.FlexibleSpace();
		foreach (ScoreCombo c in keeper.combos) {
			GUILayout.BeginHorizontal();
			GUILayout.Label(c.name, GUILayout.Width(100));
			GUILayout.Label("" + c.currentCombo, GUILayout.Width(50));
			GUILayout.Label(string.Format("{0:0.00}s", c.currentTime));
			GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();
	}
}

/*
 * Serializable data for one named score bonus and its points.
 */
using UnityEngine;

[System.Serializable]
public class DataScoreBonus {
	public string name;
	public string display;
	public string description;
	public int points;
}

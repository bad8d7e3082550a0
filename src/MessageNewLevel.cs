/*
 * Constructing one sends it to "game" listeners, calling their _NewLevel.
 */
using UnityEngine;

[System.Serializable]
public class MessageNewLevel : Message {
	public MessageNewLevel() : base("game")  {
	}
}

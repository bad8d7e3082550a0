/*
 * Constructing one sends it to "game" listeners, calling their _NewGame.
 */
using UnityEngine;

[System.Serializable]
public class MessageNewGame : Message {
	public MessageNewGame() : base("game")  {
	}
}

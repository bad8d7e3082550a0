/*
 * Plain message describing damage to a named jeep part by id, whether it was destroyed, and how
 * many pieces remain.
 */
using System;

[Serializable]
public class MessageJeepDamage
{
	public string name;
	public int id = 0;
	public bool destroyed = false;
	public int piecesLeft = 0;

	public MessageJeepDamage(string name, int id, bool destroyed, int piecesLeft)
	{
		this.name = name;
		this.id = id;
		this.destroyed = destroyed;
		this.piecesLeft = piecesLeft;
	}
}

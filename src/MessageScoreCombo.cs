/*
 * Message naming a score combo type and its count.
 */
using System;

[Serializable]
public class MessageScoreCombo
{
	public string type;
	public int count = 0;

	public MessageScoreCombo(string type, int count)
	{
		this.type = type;
		this.count = count;
	}
}

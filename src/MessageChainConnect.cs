/*
 * Records which tow chain end was attached to which Towable; the constructor only stores its three
 * arguments.
 */
using System;
using UnityEngine;

[Serializable]
public class MessageChainConnect
{
	public TowChain towChain;
	public TowEnd towEnd;
	public Towable connectedTo;

	public MessageChainConnect(TowChain towChain, TowEnd towEnd, Towable connectedTo)
	{
		this.towChain = towChain;
		this.connectedTo = connectedTo;
		this.towEnd = towEnd;
	}
}

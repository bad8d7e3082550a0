/*
 * Bundles what a catcher grabbed with the ragdoll and Towable that the caught object belongs to,
 * when one can be found.
 */
using System;
using UnityEngine;

[Serializable]
public class MessageCatcher
{
	public Catchable caught;
	public Catcher catcher;
	public RaptorRagdoll raptor;
	public RaptorController liveRaptor;
	public PteranodonRagdoll pteranodon;
	public Towable towable;

	public MessageCatcher(Catchable caught, Catcher catcher)
	{
		this.caught = caught;
		this.catcher = catcher;
		RaptorPiece raptorPiece = (RaptorPiece)caught.GetComponent(typeof(RaptorPiece));
		PteranodonPiece pteranodonPiece = (PteranodonPiece)caught.GetComponent(typeof(PteranodonPiece));
		// Raptor pieces are checked before pteranodon pieces, and each branch returns early, so at
		// most one ragdoll field gets set.
		if (raptorPiece)
		{
			towable = (Towable)raptorPiece.ragdollController.GetComponent(typeof(Towable));
			raptor = raptorPiece.ragdollController;
			return;
		}
		if (pteranodonPiece)
		{
			towable = (Towable)pteranodonPiece.ragdollController.GetComponent(typeof(Towable));
			pteranodon = pteranodonPiece.ragdollController;
			return;
		}
		// Reached only when neither dinosaur piece matched; with no TowableChild either, towable
		// stays null.
		TowableChild towableChild = (TowableChild)caught.GetComponent(typeof(TowableChild));
		if (towableChild)
		{
			towable = towableChild.towable;
		}
	}
}

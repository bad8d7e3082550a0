using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class MessageCatcher
{
	public  Catchable caught;
	public  Catcher catcher;
	public  RaptorRagdoll raptor;
	public  RaptorController liveRaptor;
	public  PteranodonRagdoll pteranodon;
	public  Towable towable;

	public MessageCatcher(Catchable caught, Catcher catcher)
	{
		this.caught = caught;
		this.catcher = catcher;
		// The first match returns, so at most one of raptor or pteranodon is set.
		RaptorPiece val = (RaptorPiece)caught.GetComponent(typeof(RaptorPiece));
		PteranodonPiece val2 = (PteranodonPiece)caught.GetComponent(typeof(PteranodonPiece));
		if ((bool)val)
		{
			towable = (Towable)val.ragdollController.GetComponent(typeof(Towable));
			raptor = val.ragdollController;
			return;
		}
		if ((bool)val2)
		{
			towable = (Towable)val2.ragdollController.GetComponent(typeof(Towable));
			pteranodon = val2.ragdollController;
			return;
		}
		// Checked only when neither creature piece is found; with no match, towable stays null.
		TowableChild val3 = (TowableChild)caught.GetComponent(typeof(TowableChild));
		if ((bool)val3)
		{
			towable = val3.towable;
		}
	}
}

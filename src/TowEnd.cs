using System.Collections;
using UnityEngine;

/// <summary>
/// An end of the tow chain: the chain it belongs to (none once torn off), the Towables on it, whether
/// it lies at rest, and where it was fired from.
/// </summary>
[System.Serializable]
public class TowEnd : MonoBehaviour {
	public TowChain towChain;
	public ArrayList connected = new ArrayList();
	public bool rest = false;
	public Vector3 firedFrom;
	private bool landed = false;

	public void FixedUpdate() {
		rest = landed && rigidbody.IsSleeping();
		// A towable killed on the end is destroyed; it hangs on it no more.
		for (int i = connected.Count - 1; i >= 0; i--)
			if (!(Towable) connected[i])
				connected.RemoveAt(i);
		// While the end is on its chain, what hangs on it goes with it.
		if (towChain)
			foreach (Towable towable in connected)
				towable.transform.position = transform.position;
	}

	public void OnCollisionEnter(Collision col) {
		if (col.gameObject.layer == Layers.terrain) {
			if (!landed && towChain)
				OldMessage.instance.Send("chain", "ChainDragStart", towChain);
			landed = true;
			return;
		}
		Towable towable = (Towable) col.gameObject.GetComponent(typeof(Towable));
		TowableChild child = (TowableChild) col.gameObject.GetComponent(typeof(TowableChild));
		if (!towable && child)
			towable = child.towable;
		if (towable)
			StartCoroutine(Hook(towable));
	}

	/// <summary>
	/// A contact that kills destroys the body by the end of the frame, so the hook waits a frame.
	/// </summary>
	public IEnumerator Hook(Towable towable) {
		yield return null;
		if (!towable || towable.dead || towable.IsOnChain()) yield break;
		connected.Add(towable);
		towable.connected = this;
		// A torn-off end hooks too, but there is no chain to tell of it.
		if (towChain)
			OldMessage.instance.Send("chain", "ChainConnect", new MessageChainConnect(towChain, this, towable));
	}
}

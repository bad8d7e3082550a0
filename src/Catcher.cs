/*
 * Lifts caught objects out of the world with a trigger zone. When a catchable body enters,
 * OnTriggerEnter marks it caught, sends a message and picks a capture routine. Raptor ragdoll
 * pieces, pteranodon ragdoll pieces and anything else each have their own routine. Each routine
 * turns off gravity, adds heavy drag and starts FloatUp, which pulls the bodies toward
 * floatPosition. After a delay, FadeAndDestroy darkens the material and removes the whole object.
 * Start must run first, since floatPosition is only read there.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Catcher : MonoBehaviour {
	public Transform floatTarget;
	[HideInInspector]
	public Vector3 floatPosition;

	/// <summary>
	/// Caches the float point once, so moving floatTarget later has no effect. The announcement and
	/// registration are put off by one frame.
	/// </summary>
	public IEnumerator Start () {
		floatPosition = floatTarget.position;
		yield return null;
		OldMessage.instance.Send("catcher", "CatcherActivated", gameObject);
		ActiveManager.instance.Register(this);
	}
	
	public void OnTriggerEnter(Collider other) {
		Catchable catchable = (Catchable) other.GetComponent(typeof(Catchable));
		// The caught flag keeps an object that touches the trigger again from being captured
		// twice.
		if (catchable && !catchable.caught) { // We aren't already caught
			RaptorController r  = (RaptorController) catchable.GetComponent(typeof(RaptorController));
			// A body with a RaptorController is killed as captured alive and returns early, so it
			// is never marked caught here and never floats.
			if (r) { // Raptor Ragdoll
				r.capturedAlive = true;
				r.Killed(null, 0);
				return;
			}

			catchable.caught = true;
			OldMessage.instance.Send("catcher", "MessageCatcher", new MessageCatcher(catchable, this));
			
			TowableChild towableChild = (TowableChild) other.GetComponent(typeof(TowableChild));
			// A towed object is marked dead and unhooked so the tow does not hold it down while it
			// floats.
			if (towableChild && towableChild.towable.connected != null) {
				towableChild.towable.dead = true;
				towableChild.towable.DisconnectAll();
			}

			RaptorPiece raptorPiece = (RaptorPiece) other.GetComponent(typeof(RaptorPiece));
			PteranodonPiece pteranodonPiece = (PteranodonPiece) other.GetComponent(typeof(PteranodonPiece));
			if (raptorPiece)
				StartCoroutine(CatchRaptor(catchable, raptorPiece));
			else if (pteranodonPiece)
				StartCoroutine(CatchPteranodon(catchable, pteranodonPiece));
			else
				StartCoroutine(CatchOther(catchable));
		}
	}
	
	/// <summary>
	/// Every piece of the ragdoll is marked caught and floated together. Pieces are stopped from
	/// being towed, and each gets its own pull strength. The fade starts 0.8 seconds later.
	/// </summary>
	public IEnumerator CatchRaptor(Catchable catchable, RaptorPiece rp) {
		// Float up the raptor ragdoll
		Catchable[] catches = new Catchable[rp.ragdollController.pieces.Length];
		int i = 0;
		Catchable newCatchable = null;
		foreach (RaptorPiece piece in rp.ragdollController.pieces) {
			piece.rigidbodyC.useGravity = false;
			piece.rigidbodyC.drag = 30;
			piece.rigidbodyC.angularDrag = 20;
			
			newCatchable = (Catchable) piece.GetComponent(typeof(Catchable));
			newCatchable.caught = true;
			Destroy(piece.GetComponent(typeof(Towable)));
			
			Catchable pieceCatchable = (Catchable) piece.GetComponent(typeof(Catchable));
			catches[i++] = pieceCatchable;
			// The integer overload excludes the maximum, so speed is a whole number from 4 to 17.
			pieceCatchable.speed = Random.Range(4, 18);
		}
		Destroy(rp.ragdollController);
		// Destroy takes effect at the end of the frame, so the controller just passed to Destroy
		// can still be used to find its RaptorAirTracker.
		Destroy(rp.ragdollController.GetComponent(typeof(RaptorAirTracker)));
		StartCoroutine(FloatUp(catches));
		yield return new WaitForSeconds(0.8f);
		
		StartCoroutine(FadeAndDestroy(
			(Renderer) rp.transform.root.GetComponentInChildren(typeof(Renderer)),
			0.15f
		));
	}

	/// <summary>
	/// Works the same way as CatchRaptor, but does not remove an air tracker.
	/// </summary>
	public IEnumerator CatchPteranodon(Catchable catchable, PteranodonPiece pp) {
		// Float up the pteranodon ragdoll
		PteranodonPiece[] pieces = pp.ragdollController.pieces;
		
		Catchable[] catches = new Catchable[pieces.Length];
		Catchable newCatchable = null;
		for (int i = 0; i < pieces.Length; i++) {
			pieces[i].rigidbodyC.useGravity = false;
			pieces[i].rigidbodyC.drag = 30;
			pieces[i].rigidbodyC.angularDrag = 20;
			
			newCatchable = (Catchable) pieces[i].GetComponent(typeof(Catchable));
			newCatchable.caught = true;
			Destroy(pieces[i].GetComponent(typeof(Towable)));
			
			Catchable pieceCatchable = (Catchable) pieces[i].GetComponent(typeof(Catchable));
			catches[i] = pieceCatchable;
			pieceCatchable.speed = Random.Range(4, 18);
		}
		Destroy(pp.ragdollController);
		StartCoroutine(FloatUp(catches));
		yield return new WaitForSeconds(0.8f);
		
		StartCoroutine(FadeAndDestroy(
			(Renderer) pp.transform.root.GetComponentInChildren(typeof(Renderer)),
			0.15f
		));
	}

	

	
	/// <summary>
	/// A single object gets a fixed pull of 20 and waits 2 seconds before fading. The fade is also
	/// slower than for ragdolls.
	/// </summary>
	public IEnumerator CatchOther(Catchable catchable) {
		Catchable[] catches = new Catchable[] { catchable };
		catchable.rigidbodyC.useGravity = false;
		catchable.rigidbodyC.drag = 30;
		catchable.rigidbodyC.angularDrag = 20;
		catchable.speed = 20;

		StartCoroutine(FloatUp(catches));
		yield return new WaitForSeconds(2);
		
		StartCoroutine(FadeAndDestroy(
			(Renderer) catchable.transform.root.GetComponentInChildren(typeof(Renderer)),
			0.075f
		));
	}
	
	/// <summary>
	/// Blends from the material's colour to black at speed per second, so 0.15 takes about 6.7
	/// seconds and 0.075 about 13.3. The particles are unparented before the root is destroyed, so
	/// they outlive it and stop emitting.
	/// </summary>
	public IEnumerator FadeAndDestroy(Renderer rend, float speed) {
		ParticleEmitter p = (ParticleEmitter) Instantiate(GameLevel.instance.prefabCatcherParticles, rend.transform.position, rend.transform.rotation);
		p.transform.parent = rend.transform;
		rend.material = GlobalGame.instance.materialCatcherDeath;
		Color loadedColor = rend.material.color;
		Color endColor = Color.black;
		float lerp = 0;
		while (lerp < 1) {
			rend.material.color = Color.Lerp(loadedColor, endColor, lerp);
			lerp += speed*Time.deltaTime;
			yield return null;
		}
		p.transform.parent = null;
		p.emit = false;
		Destroy(rend.transform.root.gameObject );
		yield return null;
	}

	/// <summary>
	/// Each physics step adds an acceleration toward floatPosition in proportion to the distance,
	/// plus damping of 0.8 times the velocity. catches is never null, so the loop only ends when an
	/// entry has been destroyed, which stops the whole group.
	/// </summary>
	public IEnumerator FloatUp(Catchable[] catches) {
		while (catches != null) {
			yield return new WaitForFixedUpdate();
			foreach (Catchable catchable in catches) {
				if (!catchable)
					yield break;
				Vector3 dir = floatPosition - catchable.transform.position;
				catchable.rigidbodyC.AddForce(dir*catchable.speed, ForceMode.Acceleration);
				catchable.rigidbodyC.AddForce(catchable.rigidbodyC.velocity * -0.8f, ForceMode.Acceleration);
			}
		}
	}
		
	/// <summary>
	/// The radar marker is switched on and off together with this component.
	/// </summary>
	public void OnEnable() {
		RadarObject radar = (RadarObject) GetComponent(typeof(RadarObject));
		if (radar != null)
			radar.enabled = true;
	}

	public void OnDisable() {
		RadarObject radar = (RadarObject) GetComponent(typeof(RadarObject));
		if (radar != null)
			radar.enabled = false;
	}
}

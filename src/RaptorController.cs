using UnityEngine;

/// <summary>
/// This is a live herd member. It moves through a CharacterController using weighted steering. On a
/// hard hit it replaces itself with a ragdoll.
/// </summary>
[System.Serializable]
public class RaptorController : MonoBehaviour {
	// rgdoll this player died and became
	public RaptorRagdoll ragdollPrefab;
	
	// transform
	[System.NonSerialized]
	public Transform transformC;							
	
	// storing animation component segfaults for some reason
	[System.NonSerialized]
	public Animation animationC;
	
	// movement
	public float movementSpeed = 8.0f;
	public float turnSpeed = 90.0f;
	public float crossFadeSpeed = .3f;
	
	// animation 
	private bool isMoving = false;
	private AnimationState walk;
	private AnimationState run;
	private AnimationState leanLeft;
	private AnimationState leanRight;
	
	// core
	private Vector3 frameVelocity;
	private Vector3 gravV; 
	
	// ai
	public float neighborDistance = 15f;
	public float crowdDistance = 3f;
	public float fleeDistance = 75f;
	public float fleeWeight = 5.5f;
	public float separationWeight = 4.0f;
	public float alignmentWeight = 1.0f;
	public float cohesionWeight = 1.0f;
	public float obstacleWeight = 4.0f;
	public float wanderWeight = 1.0f;
	public LayerMask obstacleTypes;
	public float obstacleDistance = 3f;
	
	// how long to spend unsticking oneself
	public float seekFadeTime = 2f;
	
	// intermediate ai values
	private Vector3 seekSteer = Vector3.zero;
	private float currentSeekWeight = 0f;
	private float maxHeightChange;
	private RaptorController[] neighbors;
	private Vector3 steerForce = Vector3.zero;
	private float aiTimer = -1f;
	public float aiUpdateFrequency = 0.5f;
	
	// controller
	private CharacterController controller;
	
	// status
	public bool alive = true;
	public bool capturedAlive = false;
	
	// body pieces
	public RaptorPiece[] pieces;
	
	// safe?
	public bool init = false;

	// renderers
	private Component[] renderers;
	
	// setup
	public void Start () {
		transformC = transform;
		animationC = animation;
		
		OldMessage.instance.Send("enemy","EnemySpawned",gameObject);
		
		controller = GetComponent<CharacterController>();
		
		walk = animationC["walk"];
		run = animationC["run"];
		leanLeft = animationC["lean_left"];
		leanRight = animationC["lean_right"];
		
		// The lean clips sit on their own layer and blend additively over walk and run. Their
		// speed is 0, so Update drives normalizedTime by hand.
		leanLeft.layer = 10;
		leanRight.layer = 10;
		leanLeft.blendMode = AnimationBlendMode.Additive;
		leanRight.blendMode = AnimationBlendMode.Additive;
		leanLeft.wrapMode = WrapMode.ClampForever;
		leanRight.wrapMode = WrapMode.ClampForever;
		
		leanLeft.weight = 1.0f;
		leanRight.weight = 1.0f;
		
		leanLeft.speed = 0;
		leanRight.speed = 0;
		
		// need to play leanLeft and leanRight once at start of game in order to
		// have them display properly when changed in MoveRaptoPieces
		leanLeft.enabled = true;
		leanRight.enabled = true;
		
		
		// ********* ragdoll *********
		
		// find all ragdoll rigidbodies
		Component[] rbs = GetComponentsInChildren<RaptorPiece>();
		
		// save a pointer to all pieces of this player
		pieces = new RaptorPiece[rbs.Length];

		// towable root
		Towable towable = gameObject.AddComponent<Towable>();

		// iterate through ragdoll pieces
		int ip = 0;
		TowableChild child = null;
		foreach ( RaptorPiece piece in rbs ) {
			// allow towable on ragdoll
			piece.tag = "notground";
			
			// attach
			child = piece.gameObject.AddComponent<TowableChild>();
			child.towable = towable;
			
			// create pointer array
			pieces[ip++] = piece;
		}
		
		// save a pointer to all renderers
		renderers = GetComponentsInChildren<Renderer>();
		
		// now its alive!
		alive = true;
		
		// start ai
		aiTimer = 0;
		
		// figure out max height change
		maxHeightChange = Mathf.Tan(Mathf.Deg2Rad * controller.slopeLimit) * obstacleDistance;
		
		// finding neighbors
		ActiveManager.instance.Register(this);
		
		// safe to turn off/on
		init = true;
		
		// make it its own neighboir
		neighbors = EnemyManager.instance.GetNeighbors(this);
		
		// dont collide with red car
		Physics.IgnoreCollision(collider,WorldCollision.meshColliderInstance);
	}
	
	/// <summary>
	/// Until Start completes, init is false and renderers is unset, so enable and disable events
	/// are ignored.
	/// </summary>
	public void OnEnable() {
		if ( !init ) return;
		
		EnableRenderers();		
		if ( !alive ) gameObject.SetActiveRecursively(true);
	}
	
	public void OnDisable() {
		// Returns while the component is still enabled, so only a real disable hides the body.
		if ( enabled ) return;
		
		DisableRenderers();
		if ( alive ) gameObject.active = false; // note: setActiveRecrusively(false) doesnt stick
		else gameObject.SetActiveRecursively(false);
	}
	
	public void OnControllerColliderHit(ControllerColliderHit col) {
		// Only bodies faster than 0.5 units/s kill, and that speed is passed on as the impact.
		if ( col.rigidbody ) if ( col.rigidbody.velocity.magnitude > .5f ) {
			Killed(col.rigidbody,col.rigidbody.velocity.magnitude);
		}
	}

	public void OnCollisionEnter(Collision col) {
		
		// skip nonphysical collisions
		if ( !col.rigidbody ) return;
		
		// process good impacts
		if ( col.relativeVelocity.magnitude > 5 ) {
			// only once..
			// mainly to stop repeat DestroyImmediate(controller)
			if ( !alive ) return;
			
			// hit him with another force for a farther trajectory
			col.rigidbody.AddForce(col.relativeVelocity * 1.0f /Time.fixedDeltaTime,ForceMode.Acceleration);
			
			// send event on new ragdoll
			Killed(col.rigidbody,col.relativeVelocity.magnitude);
			
		}
	}

	/// <summary>
	/// Runs once per raptor. It removes the live components, spawns the ragdoll in the same pose
	/// and hands it per-bone velocities. It then destroys this object.
	/// </summary>
	public void Killed(Rigidbody rb, float impact) {
		// only killed once!
		if ( !alive ) return;
		alive = false;
		
		// change tag (so cant be caught)
		Destroy(GetComponent<Catchable>());
		
		// no more collisions with ragdoll
		controller.detectCollisions = false;
		
		// destroy controller
		Destroy(GetComponent<CharacterController>());
		
		// destroy animator
		Destroy(animationC);
		
		// ragdoll instantiation
		RaptorRagdoll ragdoll = (RaptorRagdoll)Instantiate(ragdollPrefab,transform.position,transform.rotation);
		
		// copy parent position and rotation
		TransformUtility.CopyTransformsRecurse(transform,ragdoll.transform);
		
		// copy ragdoll's velocity
		Rigidbody[] bones = ragdoll.GetComponentsInChildren<Rigidbody>();
		foreach ( RaptorPiece source in GetComponentsInChildren<RaptorPiece>() ) {
			// Live bones are paired with ragdoll bones by name, however deep they sit. The ragdoll
			// has no pieces before its Start, so the velocity goes to the bone's rigidbody.
			foreach ( Rigidbody target in bones )
				if ( target.name == source.name ) target.velocity = source.velocity;
		}
		
		// is alive?
		ragdoll.capturedAlive = capturedAlive;

		
		// send event
		// IMPORTANT: message listeners close don't get old references if they cache gameObject instead of using newLocation.piece
		// e.g. Catchable finds a piece in a different location than rb
		OldMessage.instance.Send("enemy","EnemyKilled",new MessageRaptorDeath(this,ragdoll,rb,impact));
		
		// destroy original body
		Destroy(gameObject);
	}
	
	public void Update () {
		// player Y is zero unless they are falling
		isMoving = false;

		frameVelocity = Vector3.zero;
		
		// Per-bone velocity comes from position change between frames. It is what the ragdoll
		// inherits when Killed runs.
		float invDeltaTime = 1 / Time.deltaTime;
		Vector3 newPosition;
		foreach ( RaptorPiece p in pieces ) {
			newPosition = p.transformC.position;
			p.velocity = (newPosition - p.oldPosition) * invDeltaTime;
			p.oldPosition = newPosition;
		}
		
		// some poor mfkr is stupid enough to kill the ragdoll
		if ( !controller || !animationC ) return;
		
		// draw any falling / collisions
		if ( controller.isGrounded ) gravV = Vector3.zero;
		else gravV = gravV + Physics.gravity * Time.deltaTime;
		
		// Vector3.zero if grounded
		frameVelocity = frameVelocity + 0.5f * Physics.gravity * Time.deltaTime + gravV;
		
		// move with gravity (and other external forces)
		controller.Move(frameVelocity * Time.deltaTime);
		
		// make decisions
		if ( alive ) {
			// ai timer
			aiTimer += Time.deltaTime;
			// Steering is recomputed every aiUpdateFrequency seconds. Rotation and movement use
			// the cached steerForce every frame.
			if ( aiTimer >= 0 && aiTimer > aiUpdateFrequency ) {
				steerForce = ApplySteering();
				aiTimer = 0;
			}
		
			if (Global.instance.debug ) Debug.DrawRay(transformC.position + Vector3.up,steerForce*3,Color.white);
			// Turns at most turnSpeed degrees per second toward the steer direction.
			Vector3 tempSteer = Vector3.RotateTowards(transformC.forward,steerForce, turnSpeed*Mathf.Deg2Rad*Time.deltaTime, 0);
		
			// only rotate along current up axis
			Quaternion delta = Quaternion.FromToRotation(transformC.forward,tempSteer);
			transformC.rotation = delta * transformC.rotation;
			
			// lean	
			float angleY = delta.eulerAngles.y;
			// Maps 0..360 onto -180..180 so that the sign gives the turn direction.
			if ( angleY > 180) angleY = angleY - 360;
			
			if ( angleY < 0 && leanLeft.normalizedTime < 1.0f ) leanLeft.normalizedTime= leanLeft.normalizedTime + Time.deltaTime;
			else if ( leanLeft.normalizedTime > 0.0f ) leanLeft.normalizedTime = leanLeft.normalizedTime - Time.deltaTime;
			
			if ( angleY > 0 && leanRight.normalizedTime < 1.0f ) leanRight.normalizedTime = leanRight.normalizedTime + Time.deltaTime;
			else if ( leanRight.normalizedTime > 0.0f ) leanRight.normalizedTime = leanRight.normalizedTime - Time.deltaTime;
			    
			// but only move with the forward initially (prevents rapidturns)
			Vector3 walkForward = Vector3.Dot( steerForce ,transformC.forward ) * transformC.forward;
			// A steer pointing backwards yields no movement, so the raptor turns in place.
			if ( Vector3.Angle( transformC.forward , walkForward ) > 90 ) walkForward = Vector3.zero;
			
			// apply steer
			controller.Move(walkForward * movementSpeed * Time.deltaTime);
			
			// animate
			if ( walkForward.sqrMagnitude > 0.25f ) {
				animationC.CrossFade("run", crossFadeSpeed);
				
				isMoving = true;
			}
			else if ( walkForward.sqrMagnitude > 0 ) {
				animationC.CrossFade("walk", crossFadeSpeed);
				
				isMoving = true;
			}
		}
		
		// stand still if frozen (i.e. caught)
		if ( !isMoving ) animationC.CrossFade("idle", crossFadeSpeed);

	}
	
	/// <summary>
	/// Returns a unit direction in the XZ plane. The seek weight decays each call by obstacleWeight
	/// * aiUpdateFrequency / seekFadeTime: with defaults 4 * 0.5 / 2 = 1, so it reaches zero after
	/// 4 calls.
	/// </summary>
	public Vector3 ApplySteering() {
		// fade in seek steering
		if ( currentSeekWeight > 0 ) currentSeekWeight = Mathf.Clamp(currentSeekWeight - ( aiUpdateFrequency / seekFadeTime) * obstacleWeight, 0, obstacleWeight);
		
		// intermediate values
		Vector3 cohesionVector = Vector3.zero;
		Vector3 alignmentVector = Vector3.zero;
		Vector3 separationVector = Vector3.zero;
		Vector3 crowdVector = Vector3.zero;
		Vector3 obstacleVector = Vector3.zero;
		Vector3 wanderVector = Vector3.zero;
		
		// act on neighbors around player
		int score = 0;
		Vector3 steer;
		if ( neighbors[0] != null ) {
			// calculate steering forces based on neighboring units
			foreach ( RaptorController neighbor in neighbors) {
				// no dead bodies!
				if ( neighbor != null && neighbor.alive ) {
					alignmentVector = alignmentVector + neighbor.transformC.forward - neighbor.transformC.position;
					
					steer = neighbor.transformC.position - transformC.position;
					// Separation grows as 1/distance: a neighbor 2 units away pushes with
					// magnitude 0.5.
					if ( steer.sqrMagnitude < crowdDistance*crowdDistance ) separationVector = separationVector + steer * -1 / steer.sqrMagnitude;
					
					cohesionVector = cohesionVector + neighbor.transformC.position;
					score = score + 1;
				}
			}
		
			// find prime direction
			alignmentVector = (alignmentVector / score - transformC.forward).normalized;
	
			// find average position
			cohesionVector = (cohesionVector / score - transformC.position).normalized;
		}

		// run from car
		Vector3 raptorSteer =  transformC.position - GameLevel.instance.playerCar.transformC.position;
		// The flee direction is unit length inside fleeDistance and zero beyond it.
		if ( raptorSteer.sqrMagnitude < fleeDistance*fleeDistance)
			crowdVector = raptorSteer.normalized;

		// find obstacles
		RaycastHit cast;
		// Three rays, straight ahead and at ±45°, add up the normals of whatever they hit.
		if ( Physics.Raycast(transformC.position, transformC.forward, out cast, obstacleDistance, obstacleTypes) )
			obstacleVector = obstacleVector + cast.normal;
			
		if ( Physics.Raycast(transformC.position, Quaternion.Euler(0,45,0) * transformC.forward, out cast, obstacleDistance, obstacleTypes) )
			obstacleVector = obstacleVector + cast.normal;
			
		if ( Physics.Raycast(transformC.position, Quaternion.Euler(0,-45,0) * transformC.forward, out cast, obstacleDistance, obstacleTypes) )
			obstacleVector = obstacleVector + cast.normal;
		
		// normalize it
		obstacleVector = obstacleVector.normalized;
		
		// steep terrain ahead.. update current seek vector
		Terrain terrain = Terrain.activeTerrain;
		Vector3 terrainSteer = (obstacleDistance) * transformC.forward + transformC.position;
		// A rise or drop ahead beyond maxHeightChange sets seekSteer from the flattened terrain
		// normal at full obstacle weight. That weight then decays over later calls.
		if ( terrain.SampleHeight(terrainSteer) - terrain.SampleHeight(transformC.position ) > maxHeightChange ) {
			// seek upwards
			seekSteer = terrain.terrainData.GetInterpolatedNormal(transformC.position.x/terrain.terrainData.size.x                                                                                                                                                                                                   ,transformC.position.z/terrain.terrainData.size.z);
			seekSteer.y = 0;
			seekSteer = seekSteer.normalized;
			
			// reset weight
			currentSeekWeight = obstacleWeight;
		}
		else if ( terrain.SampleHeight(terrainSteer) - terrain.SampleHeight(transformC.position ) < maxHeightChange*-1 ) {
			// seek upwards
			seekSteer = -terrain.terrainData.GetInterpolatedNormal(transformC.position.x/terrain.terrainData.size.x                                                                                                                                                                                                   ,transformC.position.z/terrain.terrainData.size.z);
			seekSteer.y = 0;
			seekSteer = seekSteer.normalized;
			
			// reset weight
			currentSeekWeight = obstacleWeight;
		}
		
		// wander
		wanderVector = Quaternion.Euler(0,Random.Range(0,360),0) * Vector3.forward;
		
		// combine all forces with weights
		Vector3 steerVector = crowdVector*fleeWeight + separationVector * separationWeight + alignmentVector * alignmentWeight + cohesionVector * cohesionWeight + obstacleVector * obstacleWeight + wanderVector * wanderWeight + seekSteer * currentSeekWeight;
		
		// no climbing (ignore by projection onto XZ plane)
		steerVector.y = 0;
	    
	    
	    return steerVector.normalized;
	}
	
	public void OnDrawGizmos() {
		// debug draw
		Gizmos.DrawIcon(transform.position, "raptorcontroller.psd");
	}
	
	// enableDisable
	
	public void EnableRenderers() {
		// The null check skips renderers destroyed since Start.
		foreach ( Renderer r in renderers ) if ( r ) r.enabled = true;
	}
	
	public void DisableRenderers() {
		foreach ( Renderer r in renderers ) if ( r ) r.enabled = false;
	}
}

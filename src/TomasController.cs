/*
 * Reads stick and button input every LateUpdate and turns it into Animator parameters (Speed,
 * Direction, Angle, Sprint, ForwardJump, Slide and the climb flags), then reacts to whichever
 * layer-0 state the Animator is in. HandleTimeEvents runs first each frame to decide grounding,
 * measure falls for damage and age the sprint timer. HandlePlayerInput then samples the animator
 * state, which IsInPivot and ResetColliderValues read afterwards. The single collider, a
 * CharacterController or else a CapsuleCollider, is resized from animator curves during climbs,
 * jumps and slides and restored in idle or locomotion. LateUpdate parents the character to
 * CurrentPlatform while grounded, and FixedUpdate unparents it once the platform is cleared or the
 * character is airborne.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (Animator))]
public class TomasController : IPlayerController {

	/// <summary>
	/// Speed eases toward this value while sprinting, against 1 for walking and 0 with no stick
	/// input.
	/// </summary>
	private const float SPRINT_SPEED = 2F;			// The sprint speed.

	/// <summary>
	/// Read each frame in HandlePlayerInput; lateral input is scaled by LateralMovSensitivity, so
	/// with the default 2.5 a full push gives 2.5 while forwardMov stays in -1..1.
	/// </summary>
	private float lateralMov;
	private float forwardMov;

	/// <summary>
	/// Only one collider is driven: a CharacterController takes priority, and the CapsuleCollider
	/// is looked up only when no CharacterController is found.
	/// </summary>
	private CharacterController mCharacterCtrl;
	private CapsuleCollider mCharCollider;
	/// <summary>
	/// Cached at Start and used as the ground-check sphere radius when the CapsuleCollider is in
	/// use.
	/// </summary>
	private float radius;
	private Vector3 originalCenter;
	/// <summary>
	/// True while on the ground; false marks a fall in progress whose start point is held in
	/// fallStartPos.
	/// </summary>
	private bool groundedAfterFall = true;
	private Vector3 fallStartPos = Vector3.zero;
	
	//Animator state layers
	private AnimatorStateInfo animInfo;
	/// <summary>
	/// Layer 0 samples taken in HandlePlayerInput; HandleTimeEvents runs before that call, so it
	/// reads the previous frame's values.
	/// </summary>
	private AnimatorTransitionInfo transInfo;
	
	// Rigidbody accessor
	private Rigidbody mRigidBody;

	// Controller variables
	private float notGroundedTime = 0.0f;
	/// <summary>
	/// Grows while Sprint is above zero and returns to zero as soon as Sprint does.
	/// </summary>
	private float currentSprintTime = 0.0f;

	/// <summary>
	/// Makes the death animation start only once per death, and lets the Dead flag be cleared once
	/// on revival.
	/// </summary>
	private bool killPlayerOnce;
	
	private float LocomotionThreshold = 0.1f;		// Parameter in locomotion to switch from Idle to walk.

	/// <summary>
	/// Non-zero only on the landing frame of a drop taller than LandingMinHeight; it is sent to the
	/// Animator as FallHeight.
	/// </summary>
	private float fallHeight = 0.0f;
	/// <summary>
	/// Set by the Jump button and cleared once a jump state is fully entered.
	/// </summary>
	private bool forwardJump;
	private bool doubleJump;

	/// <summary>
	/// Speed carries over between frames because it is eased; direction, charAngle and charSpeed
	/// are zeroed at the start of each input pass.
	/// </summary>
	private float speed, direction, charAngle, charSpeed;
	public bool Falling, Slide;
	/// <summary>
	/// Holds either 0 or 1; the Sprint button sets it and HandleTimeEvents clears it after
	/// SprintMaxTime.
	/// </summary>
	float Sprint = 0f;
	/// <summary>
	/// Added to half the collider height during hill slides to raise the capsule centre.
	/// </summary>
	public float SlideHillCenterOffset;
	
	/// <summary>
	/// Scales the angle after dividing it by 180, so a 180 degree turn gives a Direction of 1.5.
	/// </summary>
	private float directionSpeed = 1.5f;			// How fast the rotation changes.
	
	/// <summary>
	/// Chosen from JumpTriggerCurrent when a climb starts, then blended toward during the climb's
	/// match window.
	/// </summary>
	[HideInInspector] public Transform ClimbTarget;

	//Terrain fix test;
	private int fixCount;
	/// <summary>
	/// Counts up while fixCount is above zero; after 0.36 s both are zeroed, allowing at most three
	/// terrain push-outs in each window.
	/// </summary>
	private float timeFix;

	// Animator state hashes.
	private static int locomotionPivotLId = 0;
	/// <summary>
	/// Pivot hashes stay zero until GetAnimationStates fills them.
	/// </summary>
	private static int locomotionPivotRId = 0;
	private static int locomotionPivotLTransId = 0;
	private static int locomotionPivotRTransId = 0;
	/// <summary>
	/// Compared against animInfo.nameHash, so each string must match the controller's layer and
	/// state path exactly.
	/// </summary>
	private static int idleState = Animator.StringToHash("Base Layer.Idle_01");
	private static int locomState = Animator.StringToHash("Locomotion System.Locomotion");
	private static int motionStopState = Animator.StringToHash("Locomotion System.Motion Stop");
	private static int jumpLFootState = Animator.StringToHash("Jump System.JumpLeftFoot");
	private static int jumpRFootState = Animator.StringToHash("Jump System.JumpRightFoot");
	private static int slideState = Animator.StringToHash("Slide System.Slide");
	private static int slideHillState = Animator.StringToHash("Slide System.SlideHill");
	private static int slideHillJumpStartState = Animator.StringToHash("Slide System.SlideHillJumpStart");
	private static int slideHillJumpEndState = Animator.StringToHash("Slide System.SlideHillJumpEnd");
	private static int middleAirState = Animator.StringToHash("Falling System.MiddleAir");
	private static int landingLowLFootState = Animator.StringToHash("Falling System.LandingLowLeftFoot");
	private static int idleToClimbState = Animator.StringToHash("Climb System.IdleToClimb");
	private static int motionToClimbState = Animator.StringToHash("Climb System.MotionToClimb");
	private static int idleFrontWallState = Animator.StringToHash("Climb System.IdleFrontWall");
	private static int dieState = Animator.StringToHash("Base Layer.Die");

	
	// Public variables
	[Header("Debug Options")]
	public bool ShowDebugRays;

	/// <summary>
	/// Standing height restored by ResetColliderValues, also used to size the terrain probe.
	/// </summary>
	public float ColliderHeight = 1.2f; // The height of the main collider.

	[Header("Input Options")]
	public float LateralMovSensitivity = 2.5F;		// The horizontal axis sensitivity
	/// <summary>
	/// Damp times smooth the Speed and Direction parameters inside the Animator rather than here.
	/// </summary>
	public float directionDampTime = 0.3f;			// The direction animator parameter damp time.
	public float speedDampTime = 0.1f;				// The running speed animator parameter damp time.

	[LeftSideBool]
	public bool AutoCameraOrientRunning = true;		// Does the camera orient behind Tomas when is running.

	[Header("Actions")]
	public bool Grounded = true;
	public LayerMask GroundExcludeLayers;
	/// <summary>
	/// Grace period in the air during which Grounded stays true while in idle, pivot, mid-air, or
	/// locomotion moving forward.
	/// </summary>
	public float TimeToDeactivateGrounded = 0.25f;
	/// <summary>
	/// Air time after which Falling is raised.
	/// </summary>
	public float TimeNotGroundedToFall = 1.25f;
	/// <summary>
	/// Drops no taller than this report a FallHeight of 0.
	/// </summary>
	public float LandingMinHeight = 0.75f;
	/// <summary>
	/// Each unit of drop beyond this deals 10 damage: a 6 unit fall with the default 4 applies 20.
	/// </summary>
	public float MinHeightToDamage = 4f;
	public float SprintMaxTime = 3.5f;
	
	// Test to fix terrain penetration when Tomas jumps and climbs.
	[Header("Terrain Fix Options")]
	[LeftSideBool]
	public bool FixTerrainPenetration = true;
	/// <summary>
	/// Extra distance of the backward push when an obstacle is ahead; with no obstacle the push is
	/// FixDistance times FixMultiplier, 0.1 × 2.5 = 0.25 by default.
	/// </summary>
	public float FixDistance = 0.1F;
	public float FixMultiplier = 2.5F;
	/// <summary>
	/// Inverted into the linecast layer mask, so set bits name layers the probes ignore.
	/// </summary>
	public LayerMask RaycastExcludeLayers = 4;
	
	
	#region Initialization
	
	// Executed when component is first initialized.
	void Start () 
	{
		// Registers this transform as the player with the PlayerManager singleton before anything
		// else reads it.
		thisTransform = this.transform;

		Singleton<PlayerManager>.Instance.Player = thisTransform;

		// Prefers a CharacterController; the capsule radius and centre are cached only when that
		// lookup fails.
		mCharacterCtrl = GetComponent<CharacterController>();
		if (mCharacterCtrl == null) {
			mCharCollider = GetComponent<CapsuleCollider>();
			
			if (mCharCollider) {
				radius = mCharCollider.radius;
				originalCenter = mCharCollider.center;
			} else {
				// Without any collider the centre defaults to half the standing height, 0.6 for a
				// height of 1.2.
				originalCenter = new Vector3(0f, ColliderHeight / 2f, 0f);
			}
		
		} else if (mCharacterCtrl != null) {
			radius = mCharacterCtrl.radius;
			originalCenter = mCharacterCtrl.center;
		} else {
			originalCenter = new Vector3(0f, ColliderHeight / 2f, 0f);
		}

		// HandlePlayerInput does nothing unless both this Rigidbody and the Animator exist.
		mRigidBody = this.rigidbody;

		playerChar = GetComponent<PlayerCharacter>();

		anim = GetComponent<Animator>();
		anim.speed = AnimSpeed;
		// Must run before IsInPivot can match any pivot state.
		GetAnimationStates();
	}

	// Collect animator state hashes.
	public override void GetAnimationStates () {
		// Pivot names carry the full Base Layer and sub-machine path; the transition strings join
		// source and destination with " -> " for comparison with transInfo.nameHash in IsInPivot.
		locomotionPivotLId = Animator.StringToHash("Base Layer.Locomotion System.LocomotionPivotL");
		locomotionPivotRId = Animator.StringToHash("Base Layer.Locomotion System.LocomotionPivotR");
		locomotionPivotLTransId = Animator.StringToHash("Base Layer.Locomotion System.Locomotion -> Base Layer.Locomotion System.LocomotionPivotL");
		locomotionPivotRTransId = Animator.StringToHash("Base Layer.Locomotion System.Locomotion -> Base Layer.Locomotion System.LocomotionPivotR");
	}
	#endregion
	
	// This function takes care of resetting all parameters in Tomas and setting him to Idle.
	public override void ResetAllCharacterActions () {
		// Deferred to the end of the frame so the parameter writes made by this frame's LateUpdate
		// do not overwrite the reset.
		StartCoroutine(ResetAllActionsAtEndOfFrame());
	}

	public IEnumerator ResetAllActionsAtEndOfFrame() {
		yield return new WaitForEndOfFrame();

		anim.SetBool("ForwardJump", false);
		anim.SetBool("IdleToClimb", false);
		anim.SetBool("MotionToClimb", false);
		anim.SetBool("Slide", false);
		anim.SetBool("WallOutFront", false);
		anim.SetBool("SideJump", false);
		anim.SetBool("Falling", false);
		anim.SetBool("SlideHill", false);
		anim.SetBool("SlideHillJump", false);
		
		anim.SetFloat("TimeNotGrounded", 0f);
		anim.SetFloat("Speed", 0f);
		anim.SetFloat("Direction", 0f);
		anim.SetFloat("Angle", 0f);

		// Clearing the platform lets FixedUpdate unparent the character.
		CurrentPlatform = null;

		currentSprintTime = 0.0f;
		Sprint = 0f;
		speed = 0f; 
		direction = 0f;
		charAngle = 0f;
		charSpeed = 0f;

		// Only the height is restored here; ResetColliderValues brings back the centre once idle
		// or locomotion is reached.
		if (mCharacterCtrl) {
			mCharacterCtrl.height = ColliderHeight;
		}
		else if (mCharCollider) {
			mCharCollider.height = ColliderHeight;
		}

		// Play jumps to idle at once instead of waiting for a transition.
		anim.Play(idleState);

		yield return null;
	}
	
	
	// This function runs per frame.
	void LateUpdate () {
		// Reparents each frame while grounded on a platform and adds PlatformOffset to the local
		// position.
		if (CurrentPlatform && Grounded) {
			thisTransform.parent = CurrentPlatform;
			thisTransform.localPosition += PlatformOffset;
		}

		// Runs even while dead or with input disabled, so grounding, fall damage and timers keep
		// updating.
		HandleTimeEvents();
		
		// Perform player controller events.
		if (playerChar.CurrentState != CharacterStatus.Dead) {
			
			// First live frame after a death clears the Dead flag once.
			if (killPlayerOnce) {
				anim.SetBool("Dead", false);
				killPlayerOnce = false;
			}

			if (EnablePlayerInput)
			{
				HandlePlayerInput();
				// Uses the animInfo just sampled by HandlePlayerInput, so it must come after it.
				ResetColliderValues();
			}
			
		} else if (!killPlayerOnce) {
			// On the first dead frame, sets Dead and starts the die state directly; killPlayerOnce
			// keeps it from restarting each frame.
			anim.SetBool("Dead", true);
			anim.Play(dieState);
			killPlayerOnce = true;
		} 
	}
	
	// Just to fix parenting problem when the player is going down a platform.
	void FixedUpdate() {
		if (anim)
		{
			// Since && binds tighter than ||, this unparents either when the platform is cleared
			// or when the character is still parented but airborne.
			if (CurrentPlatform == null && thisTransform.parent != null || thisTransform.parent != null && !Grounded) {
				Transform platform = thisTransform.parent;
				thisTransform.parent = null;
				// A character left below the platform's origin is lifted to 0.04 above it.
				if (thisTransform.position.y < platform.position.y) {
					thisTransform.position = new Vector3(thisTransform.position.x, platform.position.y + 0.04f, thisTransform.position.z);
				}
			}
		}
	}
	
	// Handles all time based events.
	void HandleTimeEvents () {
		// With a CharacterController its own flag is used; otherwise a sphere overlap near the
		// feet decides.
		if (mCharacterCtrl) {
			Grounded = mCharacterCtrl.isGrounded;
		}
		else if (mCharCollider) {
			// The sphere centre sits radius × 5/12 above the feet: with radius 0.3 that is 0.125,
			// so the sphere reaches 0.175 below the feet.
			Vector3 point = new Vector3(thisTransform.position.x,
	                                    thisTransform.position.y  + radius / 1.5f - radius / 4f,
	                                    thisTransform.position.z);
	
			// GroundExcludeLayers is inverted, so its set bits are the layers ignored.
			int layerMask = ~GroundExcludeLayers.value;
			Grounded = Physics.CheckSphere(point, radius, layerMask);
			
			if (ShowDebugRays) {
				Debug.DrawRay(point, Vector3.down * radius, Color.red);
			}
		}

		if (Grounded) {

			// Because it's grounded then notGroundedTime is 0.
			notGroundedTime = 0.0f;
			// Because it's grounded disable Falling.
			Falling = false;

			// First grounded frame after a fall: the drop is measured and may cause damage.
			if (!groundedAfterFall) {
				// Only the y values differ between the two vectors, so this is the absolute height
				// drop.
				float fallDist = Vector3.Distance(new Vector3(0f, fallStartPos.y, 0f), new Vector3(0f, thisTransform.position.y, 0f));

				if (fallDist > LandingMinHeight) {
					fallHeight = fallDist;
					
					if (fallHeight > MinHeightToDamage) {
						
						// Worked example: landing 7 below the start with MinHeightToDamage 4 gives
						// (7 − 4) × 10 = 30 damage.
						float damage = (fallHeight - MinHeightToDamage) * 10f;
						playerChar.ApplyDamage(damage);
					}
				}
			} else {
				// Stays zero while grounded, so FallHeight is non-zero only on the landing frame.
				fallHeight = 0f;
			}

			groundedAfterFall = true;

		}
		else {
			// Leaving the ground records the start point; rising afterwards, as in a jump, moves
			// it up so the drop is measured from the highest point.
			if (groundedAfterFall) {
				fallStartPos = thisTransform.position;
				groundedAfterFall = false;
			}else if (thisTransform.position.y > fallStartPos.y) {
				fallStartPos = thisTransform.position;
			}
			
			fallHeight = 0f;

			// If not enough time has past tell to animator we are in the air.
			notGroundedTime += Time.deltaTime;
			// With the default 1.25 the Animator sees Falling after 1.25 s of air time; the check
			// that follows keeps Grounded true for the first TimeToDeactivateGrounded seconds
			// (0.25 by default) in the listed states, so a short step down does not read as
			// leaving the ground.
			Falling = notGroundedTime > TimeNotGroundedToFall;
			
			// Check if the player stills moving forward and if its in the middle of locomotion, jump or falling state.
			if ((animInfo.nameHash == locomState && forwardMov > 0.1) || (IsInPivot() || animInfo.nameHash == idleState || animInfo.nameHash == middleAirState))
				Grounded = notGroundedTime < TimeToDeactivateGrounded;
		}
		
		// Sprint lasts SprintMaxTime seconds of sprinting before it is cancelled.
		if (Sprint > 0f) {
			currentSprintTime += Time.deltaTime;
			if (currentSprintTime > SprintMaxTime) {
				Sprint = 0f;
			}
		}
		else {
			currentSprintTime = 0.0f;
		}
		
		// The window opens with the first push-out and closes 0.36 s later.
		if (fixCount > 0) {
			timeFix += Time.deltaTime;
		}
		if (timeFix > 0.36f) {
			fixCount = 0;
			timeFix = 0.0f;
		}
		
		
		// Tell Animator the player has landed after falling.
		anim.SetFloat("FallHeight", fallHeight);
		anim.SetBool("Falling", Falling);
		
		// Tell Animator if the player is sprinting.
		anim.SetFloat("Sprint", Sprint);
		// These parameters are written every frame, dead or alive.
		anim.SetFloat("TimeNotGrounded", notGroundedTime);
		anim.SetBool("Grounded", Grounded);
	}
	
	// This function takes care of Tomas actions.
	void HandlePlayerInput () {
			
		// Read before the component checks, so lateralMov and forwardMov stay current for
		// HandleTimeEvents.
		lateralMov = Input.GetAxis("Horizontal") * LateralMovSensitivity;
		forwardMov = Input.GetAxis("Vertical");
	
		if (anim && mRigidBody) {
			if (mCharacterCtrl || mCharCollider) {
				animInfo = anim.GetCurrentAnimatorStateInfo(0);
				transInfo = anim.GetAnimatorTransitionInfo(0);
		
				// Get current collider.
				float currentColliderHeight = anim.GetFloat("ColliderHeight");
				// ColliderHeight is an animator curve parameter; half of it puts the capsule
				// centre on its midpoint, e.g. 0.9 gives a centre at 0.45.
				Vector3 currentColliderCenter = new Vector3(0, currentColliderHeight / 2f, 0);
			
				// By default charAngle and direction are 0.
				charAngle = 0.0f;
				// Left at zero unless StickToWorldspace fills them below.
				direction = 0.0f;
				charSpeed = 0.0f;
			
				// If there is no input reset speed.
				if (forwardMov == 0 && lateralMov == 0) 
				{ 
					// With no stick input speed is set to zero at once rather than easing down.
					speed = 0.0f; 
				}
				// Otherwise get the input and calculate target direction and speed.
				else {
						// The pivot flag is passed so the angle is not overwritten while a pivot
						// plays.
						StickToWorldspace(thisTransform, Camera3P.Instance.thisTransform, ref direction, ref charSpeed, ref charAngle, IsInPivot());
				}
			
				// Running and Walking.
				if (Input.GetButtonDown("Sprint")) 
				{
					// Pressing Sprint eases speed toward 2 at rate 1.8 × deltaTime: from 1 at 60
					// fps, 1 + (2 − 1) × 0.03 = 1.03.
					Sprint = 1f;
					speed = Mathf.Lerp(speed, SPRINT_SPEED, Time.deltaTime * 1.8f);
				}
				else {
					// Sprint continues only while the stick is held; walking eases toward 1 at
					// rate deltaTime and no input eases toward 0 at 2.8 × deltaTime.
					if (Sprint == 1f && (forwardMov != 0 || lateralMov != 0)) {
						speed = Mathf.Lerp(speed, SPRINT_SPEED, Time.deltaTime * 1.8f);
					}
					else if (forwardMov != 0 || lateralMov != 0) {
						speed = Mathf.Lerp(speed, 1f, Time.deltaTime);
					}
					else {
						speed = Mathf.Lerp(speed, 0f, Time.deltaTime * 2.8f);
					}
				}
				
				// Set speed parameter.
				anim.SetFloat("Speed", speed, speedDampTime, Time.deltaTime);
				// Set direction speed.
				anim.SetFloat("Direction", direction, directionDampTime, Time.deltaTime * 2f);
				   
				// Check if we are moving in the horizontal axis.
				if (speed > LocomotionThreshold && !IsInPivot()) 
				{ 
					// Angle is written only while moving and not pivoting, so a pivot keeps the
					// angle that started it.
					anim.SetFloat("Angle", charAngle);
				}
				// Otherwise reset values.
				if ((speed < LocomotionThreshold) && Mathf.Abs(lateralMov) < 0.05f) {
					// Near standstill with almost no lateral input, both turning parameters are
					// cleared so the character does not keep turning on the spot.
					anim.SetFloat("Direction", 0.0f);
					anim.SetFloat("Angle", 0.0f);
				}
				
				//Take clip/state based actions...
				if (animInfo.nameHash == idleState)
				{
					//Check for General Character Reactions
					GeneralCharacterReactions();

					// Pushing forward at a spot where JumpOverride is "IdleToClimb" raises
					// WallOutFront.
					if (forwardMov > 0.1f) {

						if (JumpOverride == "IdleToClimb") {
							anim.SetBool("WallOutFront", true);
						}
					}

				}
				else if (animInfo.nameHash == locomState || IsInPivot()) 
				{		
					//Check for General Character Reactions
					GeneralCharacterReactions();

					if (forwardMov > 0.1f) {

						if (JumpOverride == "IdleToClimb") {
							anim.SetBool("WallOutFront", true);
						}
					}

					// Running forward past half stick re-orients the camera behind the character.
					if (AutoCameraOrientRunning && forwardMov > 0.5f) {
						Camera3P.Instance.OrientCameraFromTarget();
					}

					//Fix player Terrain penetration.
					if (FixTerrainPenetration) {
						// Penetration push-out runs only in locomotion, pivot, motion stop and
						// jump states.
						FixPlayerTerrainPenetration();
					}
				}
				else if (animInfo.nameHash == motionStopState) {
					//Fix player Terrain penetration.
					if (FixTerrainPenetration) {
						FixPlayerTerrainPenetration();
					}
				}
				else if (animInfo.nameHash == idleToClimbState) {
					// Entering the climb clears WallOutFront so the front-wall state is not
					// re-entered.
					anim.SetBool("WallOutFront", false);

					// Once the transition finishes, the climb trigger is consumed so it cannot
					// fire again.
					if (!anim.IsInTransition(0)) {
						anim.SetBool("IdleToClimb", false);
						JumpOverride = string.Empty;

						float normTime = animInfo.normalizedTime;
						float matchStartTime = 0.156f;
						float matchEndTime = 0.24f;

						//player match position
						if (ClimbTarget && (normTime > matchStartTime && animInfo.normalizedTime < matchEndTime)) {
							// Remaps the window to 0..1: at normTime 0.198 this gives 0.5, and
							// because each frame blends from the current position, the character
							// reaches the target before the window ends.
							float normalizedTime = (normTime - matchStartTime) / (matchEndTime - matchStartTime);
							thisTransform.position = Vector3.Lerp(thisTransform.position, ClimbTarget.position, normalizedTime);
							
							// Position weight is zero and rotation weight is 1, so MatchTarget
							// only aligns rotation; the lerp above moves the position.
							anim.MatchTarget(Vector3.zero, ClimbTarget.rotation, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.zero, 1.0f), matchStartTime, matchEndTime);
						}
					}

					// Height follows the curve; the centre stays 0.45 above half the current
					// height until 74% of the clip, then drops to half height.
					if (currentColliderHeight > 0.32f) 
					{
						Vector3 newColliderCenter = Vector3.zero;

						if (animInfo.normalizedTime > 0.74f) {
							// GetColliderHeight reads the live collider height, set on the
							// previous frame, not the curve value.
							newColliderCenter = new Vector3(0f, GetColliderHeight / 2f, 0f);
						}
						else {
							newColliderCenter = new Vector3(0f, (GetColliderHeight / 2f) + 0.45f, 0f);
						}

						//Update our collider properties.
						UpdateColliderProperties(newColliderCenter, currentColliderHeight);
					}
					
					// Radius follows its own curve while it stays above 0.096.
					if (anim.GetFloat("ColliderRadius") > 0.096f) {
						UpdateColliderProperties(anim.GetFloat("ColliderRadius"));
					}
					
				}
				else if (animInfo.nameHash == motionToClimbState) {
					// Same scheme as IdleToClimb with a 0.1–0.65 match window and a 0.32 centre
					// raise until 83.8% of the clip.
					anim.SetBool("WallOutFront", false);

					if (!anim.IsInTransition(0)) {
						anim.SetBool("MotionToClimb", false);
						JumpOverride = string.Empty;

						float normTime = animInfo.normalizedTime;
						float matchStartTime = 0.1f;
						float matchEndTime = 0.65f;

						//player match position
						if (ClimbTarget && (normTime > matchStartTime && animInfo.normalizedTime < matchEndTime)) {
							float normalizedTime = (normTime - matchStartTime) / (matchEndTime - matchStartTime);
							thisTransform.position = Vector3.Lerp(thisTransform.position, ClimbTarget.position, normalizedTime);
							
							anim.MatchTarget(Vector3.zero, ClimbTarget.rotation, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.zero, 1.0f), matchStartTime, matchEndTime);

						}
					}

					if (currentColliderHeight > 0.5f)
					{
						Vector3 newColliderCenter = Vector3.zero;
						
						if (animInfo.normalizedTime > 0.838f) {
							newColliderCenter = new Vector3(0f, GetColliderHeight / 2f, 0f);
						}
						else {
							newColliderCenter = new Vector3(0f, (GetColliderHeight / 2f) + 0.32f, 0f);
						}
						
						//Update our collider properties.
						UpdateColliderProperties(newColliderCenter, currentColliderHeight);
					}
					
					if (anim.GetFloat("ColliderRadius") > 0.094f) {
						UpdateColliderProperties(anim.GetFloat("ColliderRadius"));
					}
					
				}
				else if (animInfo.nameHash == jumpRFootState || animInfo.nameHash == jumpLFootState) {
					// ForwardJump is cleared once the jump state is fully entered, so a held flag
					// does not start a second jump.
					if (!anim.IsInTransition(0)) {
						if (!doubleJump) {
							forwardJump = false;
						}
					}

					// Keeps the current centre and only changes the height.
					if (currentColliderHeight > 0.55f) {
						UpdateColliderProperties(GetColliderCenter, currentColliderHeight);
					}

					anim.SetBool("WallOutFront", false);
					
					//Fix player Terrain penetration.
					if (FixTerrainPenetration) {
						FixPlayerTerrainPenetration();
					}
				}
				else if (animInfo.nameHash == slideState) {
					if (!anim.IsInTransition(0)) {
						// Slide is consumed once the slide state is fully entered.
						Slide = false;
					}

					anim.SetBool("WallOutFront", false);
					JumpOverride = string.Empty;
					
					if (currentColliderHeight > 0.44f) 
					{
						// The slide centre comes from the curve height, keeping the capsule on its
						// base.
						UpdateColliderProperties(currentColliderCenter, currentColliderHeight);
					}
				}
                else if (animInfo.nameHash == slideHillState) {
					if (!anim.IsInTransition(0)) {
						// The centre is raised by SlideHillCenterOffset only between 30% and 85%
						// of the clip.
						if (currentColliderHeight > 0.54f && animInfo.normalizedTime > 0.3f && animInfo.normalizedTime < 0.85f) {
							Vector3 newCenter = new Vector3(0f, currentColliderHeight / 2f + SlideHillCenterOffset, 0f);
							UpdateColliderProperties(newCenter, currentColliderHeight);
						}
					}
				}
				else if (animInfo.nameHash == slideHillJumpStartState) {
					if (currentColliderHeight > 0.54f) {
						Vector3 newCenter = new Vector3(0f, currentColliderHeight / 2f + SlideHillCenterOffset, 0f);
						UpdateColliderProperties(newCenter, currentColliderHeight);
					}
				}
				else if (animInfo.nameHash == slideHillJumpEndState) {
					// ForwardJump is cleared once the hill-jump landing state is fully entered.
					if (!anim.IsInTransition(0)) {
						forwardJump = false;
					}

					if (currentColliderHeight > 0.54f) {
						Vector3 newCenter = Vector3.zero;
						// Offset centre until 70% of the clip, then centred on the curve height's
						// midpoint.
						if (animInfo.normalizedTime < 0.7f) {
							newCenter = new Vector3(0f, currentColliderHeight / 2f + SlideHillCenterOffset, 0f);
						}
						else {
							newCenter = new Vector3(0f, currentColliderHeight / 2f, 0f);
						}

						UpdateColliderProperties(newCenter, currentColliderHeight);
					}
				}
				else if (animInfo.nameHash == landingLowLFootState) {
					//Check for General Character Reactions
					GeneralCharacterReactions();

					// Sprint can be armed while landing, so the run resumes at sprint speed.
					if (Input.GetButtonDown("Sprint")) {
						Sprint = 1f;
					}
				}
				else if (animInfo.nameHash == idleFrontWallState) {
					//Check for General Character Reactions
					GeneralCharacterReactions();

					// WallOutFront is dropped once the transition ends or the stick is released.
					if (!anim.IsInTransition(0) || forwardMov < 0.1f) {
						anim.SetBool("WallOutFront", false);
					}
				}

				
				// Set Jump state.
				anim.SetBool("ForwardJump", forwardJump);
				// Set Slide state.
				anim.SetBool("Slide", Slide);
			}
		}
	}

	/// <summary>
	/// Called only from idle, locomotion, pivot, landing and front-wall states; JumpOverride turns
	/// a Jump press into a climb instead of a forward jump.
	/// </summary>
	void GeneralCharacterReactions () {
		// Jump!
		if (Input.GetButtonDown("Jump")) {

			if (JumpOverride == "IdleToClimb") {
				anim.SetBool("IdleToClimb", true);
				
				// The climb target is the trigger's closest point to the character.
				if (JumpTriggerCurrent)
					ClimbTarget = JumpTriggerCurrent.GetClosestPoint(thisTransform.position);
			}
			else if (JumpOverride == "MotionToClimb") {
				anim.SetBool("MotionToClimb", true);
				
				if (JumpTriggerCurrent)
					ClimbTarget = JumpTriggerCurrent.GetClosestPoint(thisTransform.position);
			}
			else {
				forwardJump = true;
			}
		}

		// Slide!
		if (Input.GetButtonDown("Slide")) {
            // Slide stays set until HandlePlayerInput clears it on entering the slide state.
            Slide = true;
		}
	}

	/// <summary>
	/// In idle or locomotion, puts height and centre back to their standing values when either
	/// differs; radius is not compared or restored here.
	/// </summary>
	public void ResetColliderValues () {
		// Reset collider values when idle or in locomotion.
		if (animInfo.nameHash == idleState || animInfo.nameHash == locomState) {
			if (ColliderHeight != GetColliderHeight || originalCenter != GetColliderCenter) {
				UpdateColliderProperties(originalCenter, ColliderHeight);
			}
		}
	}
	
	// Make the input vector orientate with the camera.
	public void StickToWorldspace (Transform root, Transform camera, ref float directionOut, ref float speedOut, ref float angleOut, bool isPivoting) {
		
		// Rotates the stick vector into camera space on the ground plane, then measures the signed
		// angle from the character's facing to that vector.
		Vector3 rootDirection = root.forward;
		
		Vector3 stickDirection = new Vector3(lateralMov, 0f, forwardMov);
		
		// A normalized non-zero vector has squared length 1, so speedOut is either 1 or 0.
		speedOut = stickDirection.normalized.sqrMagnitude;
	
		// Get camera rotation.
		Vector3 cameraDirection = camera.forward;
		// Flattening the camera forward keeps camera pitch from tilting the move direction.
		cameraDirection.y = 0.0f;
		// Maps world forward onto the camera heading, so pushing the stick forward moves away from
		// the camera.
		Quaternion referentialShift = Quaternion.FromToRotation(Vector3.forward, Vector3.Normalize(cameraDirection));
		
		// Convert joystick input in Worldspace coordinates.
		Vector3 moveDirection = referentialShift * stickDirection;
		// The y sign of this cross product tells which side of the facing the move lies on.
		Vector3 axisSign = Vector3.Cross(moveDirection, rootDirection);
	
		if (ShowDebugRays) {
			Debug.DrawRay(new Vector3(root.position.x, root.position.y + 1f, root.position.z), 
			              moveDirection, Color.green);
			Debug.DrawRay(new Vector3(root.position.x, root.position.y + 1f, root.position.z), 
			              rootDirection, Color.magenta);
			Debug.DrawRay(new Vector3(root.position.x, root.position.y + 1f, root.position.z), 
			              stickDirection, Color.blue);
			Debug.DrawRay(new Vector3(root.position.x, root.position.y + 1.5f, root.position.z), 
			              axisSign, Color.red);
		}
		
		// Worked example: facing forward with the stick pushed right gives cross y = −1, hence +90
		// degrees and a Direction of 90 / 180 × 1.5 = 0.75.
		float angleRootToMove = Vector3.Angle(rootDirection, moveDirection) * (axisSign.y >= 0 ? -1f : 1f);
		if (!isPivoting)
			angleOut = angleRootToMove;
		
		angleRootToMove /= 180f;
		
		directionOut = angleRootToMove * directionSpeed;
	}
	
	// Check if Tomas is pivoting.
	public bool IsInPivot () {
		// True inside either pivot state or during a transition from Locomotion into one.
		return animInfo.nameHash == locomotionPivotLId || animInfo.nameHash == locomotionPivotRId || transInfo.nameHash == locomotionPivotLTransId || transInfo.nameHash == locomotionPivotRTransId;
	}

	
	#region Collider handling
	/// <summary>
	/// Falls back to originalCenter when there is no collider.
	/// </summary>
	Vector3 GetColliderCenter {
		get {
			if (mCharacterCtrl) {
				return mCharacterCtrl.center;
			}
			else if (mCharCollider) {
				return mCharCollider.center;
			}

			return originalCenter;
		}
	}

	/// <summary>
	/// Falls back to ColliderHeight when there is no collider.
	/// </summary>
	float GetColliderHeight {
		get {
			if (mCharacterCtrl) {
				return mCharacterCtrl.height;
			}
			else if (mCharCollider) {
				return mCharCollider.height;
			}

			return ColliderHeight;
		}
	}

	/// <summary>
	/// Each overload sets only the properties it takes, on the CharacterController if present and
	/// otherwise on the capsule.
	/// </summary>
	void UpdateColliderProperties (float radius, Vector3 center, float height) {
		if (mCharacterCtrl) {
			mCharacterCtrl.height = height;
			mCharacterCtrl.center = center;
			mCharacterCtrl.radius = radius;
		} else if (mCharCollider) {
			mCharCollider.height = height;
			mCharCollider.center = center;
			mCharCollider.radius = radius;
		}
	}

	void UpdateColliderProperties (Vector3 center,float height) {
		if (mCharacterCtrl) {
			mCharacterCtrl.height = height;
			mCharacterCtrl.center = center;
		}
		else if (mCharCollider) {
			mCharCollider.height = height;
			mCharCollider.center = center;
		}
	}

	void UpdateColliderProperties (float radius,float height) {
		if (mCharacterCtrl) {
			mCharacterCtrl.height = height;
			mCharacterCtrl.radius = radius;
		}
		else if (mCharCollider) {
			mCharCollider.height = height;
			mCharCollider.radius = radius;
		}
	}

	void UpdateColliderProperties (float radius) {
		if (mCharacterCtrl) {
			mCharacterCtrl.radius = radius;
		}
		else if (mCharCollider) {
			mCharCollider.radius = radius;
		}
	}

	#endregion
	
	/// <summary>
	/// Runs only with a CharacterController and at most three times per window tracked by fixCount
	/// and timeFix.
	/// </summary>
	private void FixPlayerTerrainPenetration () {
		if (mCharacterCtrl == null) {
			return;
		}

		RaycastHit hit;

		// A vertical linecast from 0.6 of the standing height down by half of it: with 1.2 it runs
		// from 0.72 to 0.12 above the feet.
		float height = (ColliderHeight / 2);
		float offset = ColliderHeight * 0.6F;
		Vector3 start = thisTransform.position;
		start.y += offset;
		Vector3 end = start + Vector3.down * height;

		int layerMask = ~RaycastExcludeLayers.value;

		//Use linecast instead because of character culling.
		if (Physics.Linecast(start, end, out hit, layerMask)) {
		
			float hitDistance = hit.distance;

			// Only hits inside the probe length count; fixCount caps how many push-outs happen
			// before timeFix resets it.
			if (hitDistance > 0.0F && hitDistance < (ColliderHeight / 2) && fixCount < 3) {
				if (ShowDebugRays) {
					Debug.DrawLine(start, hit.point, Color.cyan);
				}

				RaycastHit hitCheck;
			
				// A second linecast, 0.2 above the hit, looks 0.4 ahead for an obstacle.
				Vector3 hitCheckStart = hit.point;
				hitCheckStart.y += 0.2f;

				Vector3 hitCheckEnd = (thisTransform.rotation * Vector3.forward);
				hitCheckEnd = (hitCheckEnd.normalized * 0.4f);
				hitCheckEnd = hitCheckStart + hitCheckEnd;

				if (Physics.Linecast(hitCheckStart, hitCheckEnd, out hitCheck, layerMask)) {

					if (ShowDebugRays) {
						Debug.DrawLine(hitCheckStart, hitCheck.point, Color.cyan);	
					}

					// The backward push is the obstacle distance plus FixDistance.
					float dist = hitCheck.distance + FixDistance;
					Vector3 pushTarget = (thisTransform.rotation * Vector3.back);
					pushTarget = (pushTarget.normalized * dist);
					pushTarget = thisTransform.position + pushTarget;
					pushTarget.y += 0.28f;

					// The hit lies straight below the probe start, so the move is dist backward
					// plus a vertical shift of the hit distance minus (0.6 × height − 0.28): with
					// height 1.2, a hit 0.5 down lifts the character by 0.06.
					thisTransform.position = thisTransform.position + (pushTarget - hit.point);

					if (ShowDebugRays) {
						Debug.DrawLine(hit.point, pushTarget, Color.magenta);
					}
				}
				else {
					// With nothing ahead the push uses FixDistance × FixMultiplier, 0.25 by
					// default, with the same vertical shift.
					float dist = FixDistance * FixMultiplier;
					Vector3 pushTarget = (thisTransform.rotation * Vector3.back);
					pushTarget = (pushTarget.normalized * dist);
					pushTarget = thisTransform.position + pushTarget;
					pushTarget.y += 0.28f;

					thisTransform.position = thisTransform.position + (pushTarget - hit.point);
					
					if (ShowDebugRays) {
						Debug.DrawLine(hit.point, pushTarget, Color.magenta);
					}
				}

				// Counted only when a push-out happened.
				fixCount++;
			}
		}
	}
	
	//For testing...
	private void TestForwardAndBackward () {
		
		// Draws debug lines matching the probe lengths used above: 0.4 forward, and 0.28 back
		// raised 0.22.
		Vector3 forwardEnd = (thisTransform.rotation * Vector3.forward);
		forwardEnd = (forwardEnd.normalized * 0.4f);
		forwardEnd = thisTransform.position + forwardEnd;

		if (ShowDebugRays) {
			Debug.DrawLine(thisTransform.position, forwardEnd, Color.cyan);
		}
		
		float backDistance = 0.28f;
		Vector3 backEnd = (thisTransform.rotation * Vector3.back);
		backEnd = (backEnd.normalized * backDistance);
		backEnd = thisTransform.position + backEnd;
		backEnd.y += 0.22f;
		if (ShowDebugRays) {
			Debug.DrawLine(thisTransform.position, backEnd, Color.magenta);
		}
	}
	
	//Anim Events...
	void SlideHillEndEvent () {

		// Both hill-slide flags are cleared together, only while SlideHill is still set.
		if (anim.GetBool("SlideHill")) {
			anim.SetBool("SlideHill", false);
			anim.SetBool("SlideHillJump", false);
		}

	}


}

/*
 * Runs the character on a CharacterController. In each LateUpdate it parents the character to a
 * platform, updates the grounded, falling, fall-height and sprint timers and sends them to the
 * animator, then reads input and acts on the current base layer state. Input becomes the Direction
 * and Speed parameters and bools such as ForwardJump, Slide, IdleToClimb and MotionToClimb; the
 * animator consumes these, and this class clears them once the matching state's transition ends.
 * Per-state code copies the animator's collider curves into the controller, moves the character
 * toward a climb target, and runs raycast corrections against steep terrain. FixedUpdate detaches
 * the character from its platform, and Dead plays the die state once and blocks input.
 */
using UnityEngine;

// Require an animator to be attached to the same game object
[RequireComponent(typeof(Animator))]
public class MeniqueController : MonoBehaviour
{
	[LeftSideBool]
	public bool AutoCameraOrientRunning = true;		// Should the camera move always to keep forward ahead when run?
	public float AnimSpeed = 1.0f;			// a public setting for overall animator animation speed
	public float ColliderHeight = 1.2f;		// Volume for players collider
	/// <summary>
	/// Example: full right input of 1.0 with the default 2.5 gives a Direction of 0.4.
	/// </summary>
	public float LateralMovSensitivity = 2.5f; // Divides the horizontal input axis to obtain the direction value
	[LeftSideBool]
	public bool FixTerrainPenetration = true; 		// Check collisions from foreward to check no penetration in steep slopes while walking
	public float FixDistance = 0.1f; 	// Distance to separate character of the terrain when fix collision penetration
	public float FixMultiplier = 2.5f; 	// Multiply the backward distance when fixing the player to avoid collider penetration(horizontal)
	[LeftSideBool]
	public bool FixBackwardFlying = true; // Snap the character to the ground when moving backwards
	/// <summary>
	/// The value 4 sets only bit 2, so only layer 2 is left out by default. The raycasts use the
	/// complement of this mask.
	/// </summary>
	public LayerMask RaycastExcludeLayers = 4; 	// Exclude layers to check with GroundCheck and FixTerrainPenetration Raycast
	/// <summary>
	/// Compared with "IdleToClimb" and "MotionToClimb" when Jump is pressed, and reset to empty by
	/// the climb and slide states.
	/// </summary>
	public string JumpOverride = string.Empty;	// Depending on the geometry we want an specific jump behaviour
	/// <summary>
	/// Overwritten every LateUpdate from the CharacterController, then possibly held true for
	/// TimeToDeactivateGrounded seconds.
	/// </summary>
	public bool Grounded = true; // If we are in ground (always true when slope is not too steep to walk)
	/// <summary>
	/// Grace period: in locomotion moving forward, in idle or in MiddleAir, Grounded stays true
	/// until the character has been airborne this long.
	/// </summary>
	public float TimeToDeactivateGrounded = 0.7f; // Time to disable grounded variable after not grounded
	public float TimeNotGroundedToFall = 1.25f; // The time to set the variable Falling to true
	/// <summary>
	/// Example: a drop of 0.5 leaves FallHeight at 0, while a drop of 1.2 reports 1.2 on the
	/// landing frame.
	/// </summary>
	public float LandingMinHeight = 0.75f;	// A landing must have greater height than this value to obtain landingLow
	/// <summary>
	/// Counted from when Sprint becomes non-zero. Once exceeded, Sprint is reset to 0 and the count
	/// starts again.
	/// </summary>
	public float SprintMaxTime = 3.5f; 		// Max time to be running with sprint activated 
	/// <summary>
	/// Added to the local position on every LateUpdate while grounded on a platform, so a non-zero
	/// value accumulates frame by frame.
	/// </summary>
	public Vector3 PlatformOffset = Vector3.zero; // Offset added to the local position while standing on a platform
	public bool Dead; // Know if is alive(false)
	public bool ForwardJump; // If we are making forward jump
	public Transform ClimbTarget; // The position where we want to set the rigidbody player before symulating
	public JumpTrigger JumpTriggerCurrent; // The current trigger we crashed with to use it on climb
	public bool Falling;	// If we are falling(set to true if the player is in the air too much time)
	public bool Slide;	// If we are sliding
	public bool ShowDebugRays; // Used to visualize raycasts in the editor
	public float Sprint; // Sprint value 0:inactive, 1:active
	public float SlideHillCenterOffset; // Used for sliding on a hill to avoid terrain penetration
	/// <summary>
	/// Incremented after each terrain-penetration push. At 3, further pushes are skipped until
	/// HandleTimeEvents resets it once timeFix passes 0.36 seconds.
	/// </summary>
	private int fixCount = 0;	// A counter to track the fix needed on terrain penetration 
	private float timeFix = 0.0f; // Increment timeFix with deltaTime when fix = new fixCount
	/// <summary>
	/// True while grounded, and false from the first airborne frame until landing. The landing
	/// frame is recognised by finding it false while grounded.
	/// </summary>
	private bool groundedAfterFall = true; // When grounded again we know if we have fall (reset after landing store fall pos)
	/// <summary>
	/// Holds the highest position reached since leaving the ground, so fall height is measured from
	/// the apex.
	/// </summary>
	private Vector3 fallStartPos = Vector3.zero; 	// A Vector for fall start position to calculate falling height
	/// <summary>
	/// While set and Grounded, LateUpdate parents the character to it. FixedUpdate unparents the
	/// character once it is null or Grounded is false.
	/// </summary>
	public Transform CurrentPlatform; // If we are on a platform(or a element that activates grounded bool) used for set character movement with the platform movement

	// Important states in the Animator
	private static int idleState = Animator.StringToHash("Base Layer.Idle_01");
	private static int locomState = Animator.StringToHash("Base Layer.Locomotion");
	private static int motionStopState = Animator.StringToHash("Base Layer.MotionStop");
	private static int jumpLFootState = Animator.StringToHash("Base Layer.JumpLeftFoot");
	private static int jumpRFootState = Animator.StringToHash("Base Layer.JumpRightFoot");
	private static int slideState = Animator.StringToHash("Base Layer.Slide");
	private static int slideTransState = Animator.StringToHash("Base Layer.SlideTransition");
	private static int middleAirState = Animator.StringToHash("Base Layer.MiddleAir");
	private static int idleToClimbState = Animator.StringToHash("Base Layer.IdleToClimb");
	private static int motionToClimbState = Animator.StringToHash("Base Layer.MotionToClimb");
	private static int idleFrontWallState = Animator.StringToHash("Base Layer.IdleFrontWall");
	private static int landingLowLFootState = Animator.StringToHash("Base Layer.LandingLowLeftFoot");
	private static int landingLowRFootState = Animator.StringToHash("Base Layer.LandingLowRightFoot");
	private static int slideHillState = Animator.StringToHash("Base Layer.SlideHill");
	private static int slideHillJumpStartState = Animator.StringToHash("Base Layer.SlideHillJumpStart");
	private static int slideHillJumpEndState = Animator.StringToHash("Base Layer.SlideHillJumpEnd");
	/// <summary>
	/// Started directly with anim.Play when Dead becomes true.
	/// </summary>
	private static int dieState = Animator.StringToHash("Base Layer.Die");

	private Animator anim;				// a reference to the animator on the character
	private float lateralMov = 0.0f; 					// Used for direction value axis horizontal modified by LateralMovSensitivity value
	private float forwardMov = 0.0f; 					// Used for speed value axis vertical
	private CharacterController mCharacterCtrl;	// a reference to the character controller on the character
	private AnimatorStateInfo animInfo;				// a reference to the current state of the animator, used for base layer
	/// <summary>
	/// Must exist for HandlePlayerInput to run. Its gravity is switched off and on by the jump
	/// events.
	/// </summary>
	private Rigidbody rigidBody; // The player game ob rigidbody reference

	private float notGroundedTime = 0.0f; 		// Time the player is on the air
	private float currentSprintTime = 0.0f; 	// Control the max sprint time
	/// <summary>
	/// True from the frame the die state is played until Dead is cleared, so each death starts the
	/// die state once.
	/// </summary>
	private bool killPlayerOnce = false; 	// Control the once call to play die state
	private float fallHeight = 0.0f; 		// How high did we fall?
	/// <summary>
	/// While false, ForwardJump is cleared as soon as a foot jump state's transition ends.
	/// </summary>
	private bool doubleJump = false; 	// If we are double jumping we must control doble ForwardJump bool
	private Vector3 fallMoment;		// Used out of functions for exact speed at the moment when player lands

	void Start ()
	{
		// initialising reference variables
		anim = GetComponent<Animator>();
		mCharacterCtrl = GetComponent<CharacterController>();
		// Null when no Rigidbody is attached, which disables all input handling.
		rigidBody = transform.rigidbody;
	}
	
	void LateUpdate ()
	{
		// This runs before HandleTimeEvents, so the Grounded tested here is the value from the
		// previous frame. Parenting makes the platform's movement carry the character.
		if (CurrentPlatform && Grounded){
			transform.parent = CurrentPlatform;
			transform.localPosition += PlatformOffset;
		}

		// Control the state of time depending on state we are in (Grounded and Falling bools, Time.deltaTime if needed).
		HandleTimeEvents();

		// Check if end of game, if game not restarted, return
		if (!Dead)
		{
			// If game has been restared set this variable to false
			if(killPlayerOnce)
			{
				// Dead has been cleared after a death, so the animator's Dead bool is turned off
				// once before input resumes.
				anim.SetBool("Dead", false);
				killPlayerOnce = false;
			}
			// Check player input
			HandlePlayerInput();
		}
		else if(!killPlayerOnce)
		{
			anim.SetBool("Dead", true);
			// Play switches straight to the die state without waiting for a transition.
			// HandleTimeEvents still runs above, so the timers keep updating while dead.
			anim.Play(dieState);
			killPlayerOnce = true;
		}
	}
	
	void FixedUpdate()
	{
		if(anim && mCharacterCtrl)	// if animator and character controller exists
		{

			// Make a platform leave character when object limits
			if ( (CurrentPlatform == null && transform.parent != null) || ( transform.parent != null && Grounded == false ) )
			{
				// Quit parent
				Transform platformTransform = transform.parent;
				transform.parent = null; 
				// After detaching, a character left below the platform's origin is lifted to 0.04
				// above it.
				if (transform.position.y < platformTransform.position.y){
					transform.position = new Vector3(transform.position.x, platformTransform.position.y + 0.04f, transform.position.z);
				}
			}
		}
	}

	// Control the state of time depending on state we are in (Grounded and Falling bools, Time.deltaTime if needed)
	void HandleTimeEvents()
	{
		// After resetting grounded and falling variables we control time events and HandleTimeEvents

		// By default we set the grounded variable to the character controller isGrounded variable
		Grounded = mCharacterCtrl.isGrounded;
		// The CharacterController's isGrounded reflects its most recent Move call.
		if (Grounded){ // If is true the charactecontroller isGrounded variable
			// Set notGroundedTime to 0 when player has contact with ground
			notGroundedTime = 0.0f;
			Falling = false;

			// Reset fall height calculations
			if(!groundedAfterFall) // HAs been falling and now is grounded 
			{
				// Only the y components are compared, so horizontal travel during the fall is
				// ignored. Example: from y 5.0 to y 3.8 gives 1.2.
				float fallHeightCalc = Vector3.Distance(new Vector3(0f, fallStartPos.y, 0f), new Vector3(0f, transform.position.y, 0f));
				// Shorter drops keep fallHeight at zero, because every airborne frame sets it to
				// zero.
				if (fallHeightCalc > LandingMinHeight)
				{
					fallHeight = fallHeightCalc;
				}
			}else
			{
				// Later grounded frames report zero, so FallHeight is non-zero only for the single
				// landing update.
				fallHeight = 0.0f;
			}

			groundedAfterFall = true;
		}else{ // Else the player is not grounded by default
			// Control fall start position to calculate falling height
			if(groundedAfterFall)
			{
				// First airborne frame: record where the fall began.
				fallStartPos = transform.position;
				groundedAfterFall = false;
			}// If player in az
			else if(transform.position.y > fallStartPos.y)
			{
				// While still rising, for example during a jump, the start is moved up with the
				// character.
				fallStartPos = transform.position;
			}
			
			fallHeight = 0.0f;

			// If we ara in the air we add deltaTime to notGrounded time
			notGroundedTime += Time.deltaTime;
			// Example with the default 1.25: after 1.3 seconds in the air, Falling becomes true.
			Falling = notGroundedTime > TimeNotGroundedToFall;
			
			// Handle falling states
			if((animInfo.nameHash == locomState && forwardMov > 0.1)  // We are moving
				|| (animInfo.nameHash == idleState || animInfo.nameHash == middleAirState)) // We are idle
			{
					// animInfo here is the state read during the previous frame's
					// HandlePlayerInput. With the default 0.7, Grounded stays true for the first
					// 0.7 seconds in the air.
					Grounded = notGroundedTime < TimeToDeactivateGrounded; // Control extra time grounded
			}
		}

		// Handle Sprint variable
		if (Sprint > 0.0f) {

			// Example with the default 3.5: the sprint ends on the first frame after 3.5 seconds
			// of counting.
			currentSprintTime += Time.deltaTime; // Count the sprint time
	
			// Stop sprint if maxTime
			if (currentSprintTime > SprintMaxTime)
				Sprint = 0.0f;
		} else { // If we are not using sprint we set currentSprintTime to 0
			currentSprintTime = 0.0f;	
		}


		if (fixCount > 0) {
			// The timer runs only once at least one terrain push has happened in the current
			// window.
			timeFix += Time.deltaTime;
		}

		// Reset fix counter to fix maximum 3 times in 0.36 seconds
		if(timeFix > 0.36f)
		{
			// Example: three pushes in quick succession block further pushes until about 0.36
			// seconds after the first one.
			fixCount = 0;
			timeFix = 0.0f;
		}

		// Set animator variables
		anim.SetFloat("FallHeight", fallHeight);
		anim.SetBool("Falling", Falling);
		anim.SetFloat("Sprint", Sprint);
		anim.SetFloat("TimeNotGrounded", notGroundedTime);
		anim.SetBool("Grounded", Grounded);

	}

	// Check player input
	void HandlePlayerInput()
	{
		lateralMov = Input.GetAxis("Horizontal") / LateralMovSensitivity;
		forwardMov = Input.GetAxis("Vertical");

		// The rigidbody is not used in this method, but its absence still skips all input
		// handling.
		if(anim && mCharacterCtrl && rigidBody)	// if animator, character controller and rigidbody exists
		{
			// set up references for animator state infos
			animInfo = anim.GetCurrentAnimatorStateInfo(0);
			anim.SetFloat("Direction", lateralMov);
			anim.SetFloat("Speed", forwardMov);
			anim.speed = AnimSpeed;

			// Idle State
			if(animInfo.nameHash == idleState)
			{
				// The shared jump and slide input check also runs in the locomotion, landing and
				// front-wall states.
				GeneralCharacterReactions();

				// Special reaction in an special geometry
				if (forwardMov > 0.1f && JumpOverride == "IdleToClimb")
				{
					// Standing in a climb trigger and pushing forward raises WallOutFront. The
					// climb, jump, slide and front-wall states clear it again.
					anim.SetBool("WallOutFront", true);
				}
			}
			// Locomotion
			else if(animInfo.nameHash == locomState) // character is inside Base Layer, Locomotion state (main movement state)
			{
				GeneralCharacterReactions();
				// Special reaction in an special geometry
				if (forwardMov > 0.1f && JumpOverride == "IdleToClimb")
				{
					anim.SetBool("WallOutFront", true);
				}

				// Sprint can be started only from locomotion or landing. HandleTimeEvents then
				// limits how long it lasts.
				if (Input.GetButtonDown("Sprint"))
				{
					Sprint = 1.0f;
				}

				// OrientCameraFromTarget is called on every frame that forward input stays above
				// 0.5.
				if (AutoCameraOrientRunning && forwardMov > 0.5f) // If we are runing MUST Be a dot product
				{
					// Auto orient camera to repeat player back behavior
					Camera3P.Instance.OrientCameraFromTarget ();
				}

				if (forwardMov < -0.1f && FixBackwardFlying)
				{
					// Only backward input above 0.1 triggers the downward snap.
					FixFlyingCharacter();
				}

				if (FixTerrainPenetration)
				{
					// Generate raycasts to avoid penetration under the geometry
					FixPlayerTerrainPenetration ();
				}
			}
			// MotionStop
			else if(animInfo.nameHash == motionStopState) 		// State (stopping running)
			{
				if (FixTerrainPenetration)
				{
					// Generate raycasts to avoid penetration under the geometry
					FixPlayerTerrainPenetration ();
				}
			}
			// ClimbState
			else if(animInfo.nameHash == idleToClimbState) 	// Climb from idle
			{
				anim.SetBool("WallOutFront", false);

				// Handle transition in animator controller
				// If transition has ended(we are playing animation)
				if(!anim.IsInTransition(0))
				{
					// Both climb bools are cleared once the state is fully entered, so pressing
					// Jump again is needed for another climb.
					anim.SetBool("IdleToClimb", false);
					JumpOverride = string.Empty;
					
					float clipTime = animInfo.normalizedTime;
					float startOffset = 0.156f;
					float endOffset = 0.24f;
					
					if (ClimbTarget && (clipTime > startOffset) && (animInfo.normalizedTime < endOffset))
					{
						// Maps the clip window 0.156–0.24 to 0–1; for example, at 0.198 pos is
						// 0.5. Because each frame lerps from the current position, the character
						// closes in on ClimbTarget faster as the clip advances.
						float pos = (clipTime - startOffset) / (endOffset - startOffset);
						transform.position = Vector3.Lerp(transform.position, ClimbTarget.position, pos);
						
						// The position weight is zero and the rotation weight is 1, so only the
						// root's rotation is matched to the target over the same window. The lerp
						// above handles position.
						anim.MatchTarget(Vector3.zero, ClimbTarget.rotation, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.zero, 1.0f), startOffset, endOffset);

					}
				}
				
				// Handle player collider size
				if(anim.GetFloat("ColliderHeight") > 0.32f) // Mode 0
				{
					// Curve heights of 0.32 or less are ignored, so the last applied height stays
					// in place.
					mCharacterCtrl.height = anim.GetFloat("ColliderHeight");
					
					// Until 74% of the clip, the center is raised 0.45 above half the height.
					// Example: a height of 1.0 gives a center of 0.95 instead of 0.5.
					if(animInfo.normalizedTime > 0.74f)
					{
						mCharacterCtrl.center = new Vector3(0, (mCharacterCtrl.height/2), 0);
					}
					else 
					{
						mCharacterCtrl.center = new Vector3(0, (mCharacterCtrl.height/2) + 0.45f, 0);
					}
				}
				if(anim.GetFloat("ColliderRadius") > 0.096f)
				{
					// Radius values of 0.096 or less from the curve are ignored in the same way.
					mCharacterCtrl.radius = anim.GetFloat("ColliderRadius");
				}
			}
			// FrontClimbing
			else if(animInfo.nameHash == motionToClimbState)	// Climb from motion
			{
				anim.SetBool("WallOutFront", false);

				// Handle transition in animator controller
				// If transition has ended(we are playing animation)
				if(!anim.IsInTransition(0))
				{
					anim.SetBool("MotionToClimb", false);
					JumpOverride = string.Empty;
					
					float clipTime = animInfo.normalizedTime;
					float startOffset = 0.1f;
					float endOffset = 0.65f;
					
					if (ClimbTarget && (clipTime > startOffset) && (animInfo.normalizedTime < endOffset))
					{
						// Same mapping over the window 0.1–0.65; for example, at 0.375 pos is 0.5.
						float pos = (clipTime - startOffset) / (endOffset - startOffset);
						transform.position = Vector3.Lerp(transform.position, ClimbTarget.position, pos);
						
						anim.MatchTarget(Vector3.zero, ClimbTarget.rotation, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.zero, 1.0f), startOffset, endOffset);
						
					}
				}
				
				// Handle player collider size
				if(anim.GetFloat("ColliderHeight") > 0.5f) // Mode 0
				{
					mCharacterCtrl.height = anim.GetFloat("ColliderHeight");
					
					// Here the raised center, 0.32 above half the height, is kept until 83.8% of
					// the clip.
					if(animInfo.normalizedTime > 0.838f)
					{
						mCharacterCtrl.center = new Vector3(0, (mCharacterCtrl.height/2), 0);
					}
					else 
					{
						mCharacterCtrl.center = new Vector3(0, (mCharacterCtrl.height/2) + 0.32f, 0);
					}
				}
				
				if(anim.GetFloat("ColliderRadius") > 0.094f)
				{
					mCharacterCtrl.radius = anim.GetFloat("ColliderRadius");
				}
			}
			// Forward Jump
			else if(animInfo.nameHash == jumpLFootState || animInfo.nameHash == jumpRFootState) // Jump in medium jump state
			{
				// Reset Forward Jump immediately if double jump is not enabled
				if (!anim.IsInTransition(0) && !doubleJump)
				{
					// The ForwardJump write at the end of this method then sends false to the
					// animator.
					ForwardJump = false;
				}
				
				// Handle player collider size
				if(anim.GetFloat("ColliderHeight") > 0.55f)
				{
					// Curve heights of 0.55 or less are ignored during the jump.
					mCharacterCtrl.height = anim.GetFloat("ColliderHeight");
				}
				anim.SetBool("WallOutFront", false);
				
				if (FixTerrainPenetration)
				{
					// Generate raycasts to avoid penetration under the geometry
					FixPlayerTerrainPenetration ();
				}
			}
			// Slide
			else if(animInfo.nameHash == slideState || animInfo.nameHash == slideTransState) // State Slide
			{
				// Disable Slide when transition is end
				if (!anim.IsInTransition(0))
				{
					// The animator keeps Slide true until the slide state is fully entered.
					Slide = false;
				}
				anim.SetBool("WallOutFront", false);

				JumpOverride = string.Empty;	// Reset the override jumpID
				
				// Handle player collider size
				if(anim.GetFloat("ColliderHeight") > 0.44f)
				{
					mCharacterCtrl.height = anim.GetFloat("ColliderHeight");
					// The center stays at half the height, so the capsule's bottom remains at the
					// character's origin.
					mCharacterCtrl.center = new Vector3(0, (mCharacterCtrl.height/2), 0);
				}
			}
			// SlideHillState
			else if (animInfo.nameHash == slideHillState)
			{
				// Resizing happens only between 30% and 85% of the clip, and only after the
				// transition ends.
				if (!anim.IsInTransition(0) && 
				    anim.GetFloat("ColliderHeight") > 0.54f &&
				    animInfo.normalizedTime > 0.3f && animInfo.normalizedTime < 0.85f)
				{
					mCharacterCtrl.height = anim.GetFloat("ColliderHeight");
					// SlideHillCenterOffset moves the center away from half the height while
					// sliding on the hill.
					mCharacterCtrl.center = new Vector3(0, (mCharacterCtrl.height/2) + SlideHillCenterOffset, 0);
				}
			}
			// SlideHillJumpStart
			else if (animInfo.nameHash == slideHillJumpStartState)
			{	
				if (anim.GetFloat("ColliderHeight") > 0.54f)
				{
					mCharacterCtrl.height = anim.GetFloat("ColliderHeight");
					mCharacterCtrl.center = new Vector3(0, (mCharacterCtrl.height/2) + SlideHillCenterOffset, 0);
				}
			}
			// SlideHillJumEndJump
			else if (animInfo.nameHash == slideHillJumpEndState)
			{
				if(!anim.IsInTransition(0)) // Using ForwardJump bool (forced set to false when state SlideHillJumpEnd ends)
				{
					// Clears the ForwardJump bool that carried the character into the hill jump.
					ForwardJump = false;
				}
				
				if (anim.GetFloat("ColliderHeight") > 0.54f)
				{
					mCharacterCtrl.height = anim.GetFloat("ColliderHeight");
					
					// The offset center is used for the first 70% of the clip, then the center
					// returns to half the height.
					if (animInfo.normalizedTime < 0.7f)
					{
						mCharacterCtrl.center = new Vector3(0, (mCharacterCtrl.height/2) + SlideHillCenterOffset, 0);
					}
					else
					{
						mCharacterCtrl.center = new Vector3(0, (mCharacterCtrl.height/2), 0);
					}
				}
			}
			// Landing
			else if(animInfo.nameHash == landingLowRFootState || animInfo.nameHash == landingLowLFootState) // State landing
			{
				GeneralCharacterReactions();
				if (Input.GetButtonDown("Sprint"))
				{
					Sprint = 1.0f;
				}
			}
			// ClimbWallFrontState
			else if(animInfo.nameHash == idleFrontWallState) 	// State Climb wall
			{
				GeneralCharacterReactions();

				// Reset wallOutFront to false in order to player may jump after IdleToClimb
				if(!anim.IsInTransition(0) || forwardMov < 0.1f)
				{
					// Cleared once the state is entered, or while forward input is below 0.1, so a
					// jump can follow the climb.
					anim.SetBool("WallOutFront", false);
				}
			}
			
			// Update animator variables
			anim.SetBool("ForwardJump", ForwardJump);
			anim.SetBool("Slide", Slide);

		}
	}

	// Gather basic things to do when not very especial content
	void GeneralCharacterReactions ()
	{
		// JumpEvent
		if (Input.GetButtonDown("Jump"))	
		{
			// A climb override takes priority over a normal forward jump.
			if (JumpOverride == "IdleToClimb")
			{
				anim.SetBool("IdleToClimb", true);
				
				// A receta for more jumps but not many mas
				if(JumpTriggerCurrent)
				{
					// ClimbTarget is chosen from the current trigger for the character's position.
					// The climb states then lerp toward it and match its rotation.
					ClimbTarget = JumpTriggerCurrent.GetClosestPoint(transform.position);
				}
			}
			else if (JumpOverride == "MotionToClimb")
			{
				anim.SetBool("MotionToClimb", true);
				
				// A receta for more jumps but not many mas
				if(JumpTriggerCurrent)
				{
					ClimbTarget = JumpTriggerCurrent.GetClosestPoint(transform.position);
				}
			}
			else
			{
				ForwardJump = true;
			}
		}
		
		// Slide
		if(Input.GetButtonDown("Slide"))
		{
			// Slide is cleared by the slide states once their transition ends.
			Slide = true;
		}
	}

	// Reset all character actions
	public void ResetAllCharacterActions ()
	{
		// Only animator bools and CurrentPlatform are reset here. The ForwardJump and Slide fields
		// keep their values and are written to the animator again on the next input frame.
		anim.SetBool("ForwardJump", false);
		anim.SetBool("IdleToClimb", false);
		anim.SetBool("MotionToClimb", false);
		anim.SetBool("Slide", false);
		anim.SetBool("WallOutFront", false);
		anim.SetBool("SideJump", false);
		anim.SetBool("Falling", false);
		anim.SetBool("SlideHill", false);
		anim.SetBool("SlideHillJump", false);
		CurrentPlatform = null;
	}

	// Making a dir and a capsule collider to check if is in geometry
	// If the geometry is in player wait player to contact in the extra the point that it can reaches defined by FixDistance
	void FixPlayerTerrainPenetration ()
	{
		RaycastHit hit;										// the raycast hit information
		float rayLength = ColliderHeight/2;			// a top ray capsule collider
		float startFix = (ColliderHeight * 0.6f);				//Because the charactercontroller center = 0 and we want penetration control more higher

		// Do not detect penetration in the ground zero collider
		Vector3 upcapsule = this.gameObject.transform.position;
		upcapsule.y += startFix;
		// With the default height 1.2, the line runs down from 0.72 to 0.12 above the character's
		// origin.
		Vector3 downCapsule = upcapsule + Vector3.down * rayLength;

		// Every layer except the excluded ones is tested.
		int layerMask = ~this.RaycastExcludeLayers.value;	// LayerMask
		
		if (Physics.Linecast (upcapsule, downCapsule, out hit, layerMask))
		{
			float colDist = hit.distance;

			// A hit means geometry lies inside the lower body along the line. fixCount allows at
			// most three pushes per 0.36-second window.
			if (colDist > 0.0f && colDist < (ColliderHeight / 2) && fixCount < 3) 
			{

				if(ShowDebugRays)
				{
					Debug.DrawLine(upcapsule, hit.point, Color.cyan);
				}

				// Store the point
				RaycastHit extraHit;
				Vector3 point = hit.point;
				point.y += 0.2f; // If the point is to low get a better penetration point

				// Check a point extra foreward 
				// Not substitute for foreward Character controller center-radius--but this offset is neccesari to fix all steep cases
				Vector3 extraPoint = transform.rotation * Vector3.forward;
				// The probe runs 0.4 forward from 0.2 above the first hit.
				extraPoint = extraPoint.normalized * 0.4f;
				extraPoint = point + extraPoint;

				// Check if this point is hit to
				if (Physics.Linecast (point, extraPoint, out extraHit, layerMask))
				{
					if (ShowDebugRays)
					{
						Debug.DrawLine(point, extraHit.point, Color.cyan);
					}

					float extraHitDist = extraHit.distance;

					// Example: a forward hit at 0.15 with FixDistance 0.1 gives a 0.25 push
					// backward.
					float movDistance = (extraHitDist + FixDistance);
					
					Vector3 pushTarget = transform.rotation * Vector3.back;
					pushTarget = pushTarget.normalized * movDistance;
					pushTarget = transform.position + pushTarget;
					pushTarget.y += 0.28f;			// Check collisions on same height that player center collider

					// The move equals the vector from the hit point to a point behind the
					// character and 0.28 above its origin. Example with height 1.2: a hit 0.3 down
					// the line lies 0.42 above the origin, so the character moves movDistance back
					// and 0.14 down.
					transform.position = transform.position + (pushTarget - hit.point);

					// Debug visualization
					if (ShowDebugRays)
					{
						Debug.DrawLine(hit.point, pushTarget, Color.magenta);
					}
				}
				// Forward its ok move backwards as best it could with some multiplier for more height
				else
				{
					// Nothing ahead, so a fixed distance is used; with the defaults this is 0.1 ×
					// 2.5 = 0.25 back.
					float movDistance = (FixDistance * FixMultiplier);

					Vector3 pushTarget = transform.rotation * Vector3.back;
					pushTarget = pushTarget.normalized * movDistance;
					pushTarget = transform.position + pushTarget;
					pushTarget.y += 0.28f;			// Check collisions on same height that player center collider
					
					transform.position = transform.position + (pushTarget - hit.point);

					// Debug visualization
					if (ShowDebugRays)
					{
						Debug.DrawLine(hit.point, pushTarget, Color.magenta);
					}
				}
				// Up the counter to control the frequency of calls to this function
				fixCount++;
			}
		}
	}

	// Character fall,let this mechanic to magical FalkOut
	void FixFlyingCharacter()
	{
		RaycastHit hit;	RaycastHit hit2;							// the raycast hit information
		float rayLength = ColliderHeight/2;			// a top ray capsule collider
		// With height 1.2, the line starts 0.48 above the origin and runs 0.6 down, reaching 0.12
		// below the feet.
		float startFix = (ColliderHeight * 0.4f);				//Because the charactercontroller center = 0 and we want penetration control more higher
		
		// Do not detect penetration in the ground zero collider
		Vector3 upcapsule = gameObject.transform.position;
		upcapsule.y += startFix;
		Vector3 downCapsule = upcapsule + Vector3.down * rayLength;
		
		// Make a line almost of the same lenght backwards
		Vector3 upcapsuleBehind = transform.TransformPoint(Vector3.back*0.14f);
		upcapsuleBehind.y += startFix;
		Vector3 downCapsuleBehind = upcapsuleBehind + Vector3.down * rayLength;

		int layerMask = ~this.RaycastExcludeLayers.value;	// LayerMask
		
		// If hit
		if (Physics.Linecast (upcapsule, downCapsule, out hit, layerMask))
		{
			// Distance to the ground
			float colDist = hit.distance;

			if (Physics.Linecast (upcapsuleBehind, downCapsuleBehind, out hit2, layerMask))
			{
				// If the ground behind is more than 0.012 higher than the ground under the
				// character, as when backing up a rising slope, no snap is made.
				if (colDist - hit2.distance > 0.012)
				{
					if(ShowDebugRays)
					{
						Debug.DrawLine(upcapsuleBehind, hit2.point, Color.yellow);
					}
					return;
				
				}

			}

			// A distance greater than startFix means the ground is below the character's origin.
			// Example: a hit at 0.55 puts it 0.07 below.
			if (colDist > 0.0f && colDist > ((startFix)))
			{
				// If we are not pegged to the floor snap
				Vector3 hitPoint = transform.position;
				// Lands the character 0.0018 above the hit, keeping its x and z.
				hitPoint.y = hit.point.y + 0.0018f;

				// Up we position or down?
				if (transform.position.y > hitPoint.y)
				{
					transform.position = hitPoint;
					Grounded = true;
					// The Grounded value is recomputed at the start of the next LateUpdate. The
					// reset air timer carries over and restarts the falling countdown.
					notGroundedTime = 0.0f;

					if(ShowDebugRays)
					{
						Debug.DrawLine(upcapsule, hit.point, Color.red);
					}
				}
			} 
		}
	}

	/// <summary>
	/// With ShowDebugRays set, this draws a 0.4 line forward and a 0.28 line backward raised by
	/// 0.22. It changes no state.
	/// </summary>
	void  TestForwardAndBackward() {
		float movDistance =  0.4f;

		Vector3 forwardCenter = transform.rotation * Vector3.forward;
		forwardCenter = forwardCenter.normalized * movDistance;
		forwardCenter = transform.position + forwardCenter;
		
		// Debug visualization
		if (ShowDebugRays){
			Debug.DrawLine (transform.position, forwardCenter, Color.cyan);
		}
		
		float movDistanceBehind = 0.28f;
		Vector3 forwardCenterBehind = transform.rotation * Vector3.back;
		forwardCenterBehind = forwardCenterBehind.normalized * movDistanceBehind;
		forwardCenterBehind = transform.position + forwardCenterBehind;
		forwardCenterBehind.y += 0.22f;			// Check collisions on same height that player center collider
		// Debug visualization
		if (ShowDebugRays){
			Debug.DrawLine (transform.position, forwardCenterBehind, Color.magenta);
		}
	}

	// used in State SlideHill to cut the animation when player ends
	void SlideHillEndEvent ()
	{
		// Clears both hill-slide bools, but only while SlideHill is still set.
		if(anim.GetBool("SlideHill"))
		{
			anim.SetBool("SlideHill", false);
			anim.SetBool("SlideHillJump", false);
		}
	}

	// Forward Jump called once reaches collider
	void JumpUpdateEvent()
	{
		// Applies the curve height without the thresholds used in the state branches, and turns
		// off rigidbody gravity. JumpEndEvent restores both.
		mCharacterCtrl.height = anim.GetFloat("ColliderHeight");
		//Control rigidbody gravity manually
		rigidBody.useGravity = false;
	}
	// Called when end
	void JumpEndEvent()
	{
		// Restores the height set in the inspector, not the last value taken from the curve.
		mCharacterCtrl.height = ColliderHeight;
		//Control rigidbody gravity manually
		rigidBody.useGravity = true;
	}
}

/*
 * Drives a Mecanim character from the Horizontal and Vertical input axes, adding an upward
 * rigidbody force and raising ForwardJump when Jump is pressed in the idle or locomotion state.
 * Each physics step it reads the base layer state, copies the animator's ColliderHeight curve into
 * the capsule collider, and clears the jump bools once a jump state's transition has finished.
 * Collision enter and exit events run the contact-normal test that sets isGrounded, and
 * FixedUpdate then passes it to the animator as Grounded.
 */
using UnityEngine;

// Require an animator to be attached to the same game object
[RequireComponent(typeof(Animator))]
public class MeniqueCharacterController : MonoBehaviour
{
	public float AnimSpeed = 1.0f;			// a public setting for overall animator animation speed
	public float JumpForce = 2.0f;			// Used to push the players up when jumping (use force)
	public float WalkRunTransitionTime;
	public float currentSpeed = 0;
	/// <summary>
	/// Set only by CheckIfGrounded from collision contacts, and sent to the animator's Grounded
	/// parameter on every physics step that has both components.
	/// </summary>
	public bool isGrounded;
	/// <summary>
	/// The collider whose contact last set isGrounded; only a collision with it can clear the flag.
	/// </summary>
	private Collider ground;
	/// <summary>
	/// Set by Update on the frame Jump goes down and cleared by the next physics step, which may
	/// come a frame later or run twice in one frame.
	/// </summary>
	private bool jumpDown;

	private Animator anim;				// a reference to the animator on the character
	private CapsuleCollider mCollider;	// a reference to the capsule collider on the character
	private AnimatorStateInfo currentBaseState;			// a reference to the current state of the animator, used for base layer

	// Important states in the Animator
	private static int idleState = Animator.StringToHash("Base Layer.Idle_01");
	/// <summary>
	/// Compared with the full path hash of the base layer state, so these strings must match the
	/// controller's layer and state names exactly.
	/// </summary>
	private static int locomState = Animator.StringToHash("Base Layer.Locomotion");
	private static int sideJumpState = Animator.StringToHash("Base Layer.SideJump");
	private static int fwJumpState = Animator.StringToHash("Base Layer.ForwardJump");
	
	void Start ()
	{
		// initialising reference variables
		anim = GetComponent<Animator>();
		mCollider = GetComponent<CapsuleCollider>();
	}
	
	void Update()
	{
		if (Input.GetButtonDown("Jump"))
			jumpDown = true;
	}
	
	void FixedUpdate()
	{
		float h = Input.GetAxis("Horizontal");				// setup h variable as our horizontal input axis
		float v = Input.GetAxis("Vertical");				// setup v variables as our vertical input axis
		
		// A missing CapsuleCollider leaves mCollider null, so the whole step is skipped, including
		// the Grounded update.
		if(anim && mCollider)	// if animator and collider exist
		{
			// set up references for animator state infos
			currentBaseState = anim.GetCurrentAnimatorStateInfo(0);
			anim.SetFloat("Direction", h);
			anim.SetFloat("Speed", v);
			anim.speed = AnimSpeed;

			if(currentBaseState.nameHash == locomState || currentBaseState.nameHash == idleState) // character is inside Base Layer, Locomotion state (main movement state)
			{
				// Setup the collider's height, this method reacts better than and animation curve for the collider
				mCollider.height = 1.2f;
			
				// JUMP
				if (jumpDown)	// if space is pressed OR button "a"
				{
					// AddForce uses the default force mode, so JumpForce acts for this single
					// physics step.
					rigidbody.AddForce(Vector3.up * JumpForce);
					// The bool stays set until the ForwardJump state is reached and its transition
					// ends, where the branch below clears it.
					anim.SetBool("ForwardJump", true);

				}
				mCollider.height = anim.GetFloat("ColliderHeight");
			}
			// if we enter any type of jump
			else if (currentBaseState.nameHash == sideJumpState)	
			{
				// When jumping we ended transition
				if(!anim.IsInTransition(0))
				{
					// Setup the player collider height in jumps
					mCollider.height = anim.GetFloat("ColliderHeight");
					// We disable side jump
					anim.SetBool("SideJump", false);
				}
			}
			// FORWARD JUMP
			else if (currentBaseState.nameHash == fwJumpState)
			{
				// When jumping we ended transition
				if(!anim.IsInTransition(0))
				{
					// You know it, we setup the player collider after transition
					mCollider.height = anim.GetFloat("ColliderHeight");
					// Disable the forward jump bool in the animator controller
					anim.SetBool("ForwardJump", false);
				}
			}
			// Set the Grounded bool in the animator controller
			// depending on if we are on the ground or not
			anim.SetBool("Grounded", isGrounded);
		}
		jumpDown = false;
	}
		
	// SetPlayer if is grounded when they enter
	void OnCollisionEnter(Collision collisionInfo)
	{
		CheckIfGrounded (collisionInfo);
	}
	
	// SetPlayer if is grounded when they end colliding
	void OnCollisionExit(Collision collisionInfo)
	{
		CheckIfGrounded (collisionInfo);
	}
	
	// Check the colition to detect if is in ground
	void CheckIfGrounded(Collision collisionInfo){
		foreach(ContactPoint contact in collisionInfo.contacts){
			Quaternion upQuat = new Quaternion(0.0f, 1.0f, 0.0f, 0.0f);
			Vector3 normal = contact.normal;
			Quaternion normalQuat = new Quaternion(normal.x, normal.y, normal.z, 0.0f);
			// Quaternion.Angle works from the absolute dot product of the two quaternions, which
			// here is just the normal's y. The result is twice the normal's tilt from vertical.
			// Example: flat ground (y = 1) gives 0; a 30° slope (y ≈ 0.866) gives about 60.
			float angle = Quaternion.Angle(upQuat, normalQuat);

			// Because the angle is doubled, 58 accepts contacts tilted less than about 29° from
			// vertical.
			float maxangle = 58.0f;
			if(angle < maxangle){
				isGrounded = true;
				ground = collisionInfo.collider;
				// The first contact under the limit decides the result, and the remaining contacts
				// are not checked.
				return;
			} else {
				// Steep contacts are drawn in the Scene view.
				Debug.DrawRay(contact.point, contact.normal, Color.red);
			}
		}
		// Reached only when no contact passes, which includes a collision that reports no
		// contacts; a steep collider leaves the ground the character stands on as it is.
		if (collisionInfo.collider == ground)
			isGrounded = false;
	}

}

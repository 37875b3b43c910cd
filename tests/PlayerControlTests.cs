/*
 * xUnit tests for the player characters: Tomas's walking, sprint, jump, climb, slide, fall damage,
 * input gating, platforms and penetration fixes, the two Menique controllers on a hand-built
 * animator, and the turn, orient, sound and head-look helpers. Each test drives input axes and
 * buttons, advances simulated time, and checks animator parameters and states, collider sizes,
 * transforms and hit points. Animator controllers are built in code from named states, curves and
 * conditioned transitions, so the state names in the assertions must match the names given when
 * the states are built.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerControlTests : TestScene
{
	[Fact]
	public void TomasWalksForwardFromTheAxesAndRegistersAsPlayer()
	{
		TomasController tomas = Level();
		Assert.Same(tomas.transform, PlayerManager.Instance.Player);
		Vector3 start = tomas.transform.position;
		Input.SetAxis("Vertical", 1f);
		Run(1f);
		Animator anim = tomas.Anim;
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Locomotion System.Locomotion"));
		Assert.True(anim.GetFloat("Speed") > 0.1f);
		Assert.True(tomas.transform.position.z > start.z + 0.3f, "moved " + tomas.transform.position);
	}

	/// <summary>
	/// Places a trigger box of any size at any position and returns the object. It differs from the
	/// depth-only helper in the level tests.
	/// </summary>
	private static GameObject Trigger<T>(string name, Vector3 pos, Vector3 size) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = size;
		b.isTrigger = true;
		go.AddComponent<T>();
		return go;
	}

	private static void Press(string button)
	{
		// Holds the button for exactly one Dt step, giving a single-frame press.
		Input.SetButton(button, true);
		Engine.Step(Dt);
		Input.SetButton(button, false);
	}

	private static bool InState(Component p, string name)
	{
		return p.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(name);
	}

	[Fact]
	public void SprintRaisesSprintUntilSprintMaxTime()
	{
		TomasController tomas = Level();
		// With SprintMaxTime at 0.5 s, Sprint reads 1 at 0.2 s and is back to 0 by 0.7 s.
		tomas.SprintMaxTime = 0.5f;
		Input.SetAxis("Vertical", 1f);
		Press("Sprint");
		Run(0.2f);
		Assert.Equal(1f, tomas.Anim.GetFloat("Sprint"));
		Run(0.5f);
		Assert.Equal(0f, tomas.Anim.GetFloat("Sprint"));
	}

	[Fact]
	public void JumpButtonJumpsAndClimbOverrideFromJumpTriggerRaisesIdleToClimb()
	{
		TomasController tomas = Level();
		Press("Jump");
		Run(0.1f);
		Assert.True(InState(tomas, "Jump System.JumpLeftFoot"));
		Run(0.3f);
		// ForwardJump is expected to be cleared once the jump state has been entered, 0.4 s after
		// the press.
		Assert.False(tomas.Anim.GetBool("ForwardJump"));
		// A further 1.5 s lets the jump finish before the climb half of the test starts.
		Run(1.5f);

		Vector3 p = tomas.transform.position;
		GameObject wall = Trigger<JumpTrigger>("ClimbZone", p + Vector3.forward * 3f, new Vector3(2f, 4f, 2f));
		JumpTrigger jt = wall.GetComponent<JumpTrigger>();
		jt.JumpName = "IdleToClimb";
		Transform near = new GameObject("near").transform, far = new GameObject("far").transform;
		near.position = p + Vector3.forward * 3f;
		far.position = p + Vector3.forward * 9f;
		// The climb points are listed far first, and pressing Jump must pick the nearer one, not
		// the first in the array.
		jt.ValidClimbPoints = new[] { far, near };
		tomas.transform.position = p + Vector3.forward * 3f;
		Run(0.1f);
		Assert.Equal("IdleToClimb", tomas.JumpOverride);
		Press("Jump");
		Assert.True(tomas.Anim.GetBool("IdleToClimb"));
		Assert.Same(near, tomas.ClimbTarget);
		tomas.transform.position = p;
		Run(0.1f);
		// Leaving the climb trigger resets JumpOverride to empty.
		Assert.Equal(string.Empty, tomas.JumpOverride);
	}

	[Fact]
	public void SlideShrinksTheColliderFromTheCurveAndStandingRestoresIt()
	{
		TomasController tomas = Level();
		CharacterController cc = tomas.GetComponent<CharacterController>();
		GameObject hitbox = new GameObject("Hitbox");
		CapsuleCollider capsule = hitbox.AddComponent<CapsuleCollider>();
		capsule.isTrigger = true;
		// CapsuleColliderUpdate copies the character controller's shape onto the hitbox capsule,
		// as the equal height and centre checks show.
		hitbox.AddComponent<CapsuleColliderUpdate>().ReferenceObject = tomas.transform;
		// One step lets the updater start before the slide begins.
		Engine.Step(Dt);
		Press("Slide");
		Run(0.3f);
		Assert.True(InState(tomas, "Slide System.Slide"));
		// The slide curve brings the height to 0.6 with the centre at half height, 0.3. After 1.2
		// s more, standing gives back a height of 1.2 with the centre at 0.6.
		Assert.Equal(0.6f, cc.height, 3);
		Assert.Equal(0.3f, cc.center.y, 3);
		Assert.Equal(0.6f, capsule.height, 3);
		Assert.Equal(cc.center, capsule.center);
		Run(1.2f);
		Assert.Equal(1.2f, cc.height, 3);
		Assert.Equal(0.6f, cc.center.y, 3);
	}

	[Theory]
	[InlineData(3f, 100f)]
	[InlineData(7f, 70f)]
	public void FallDamageOnlyBeyondMinHeightToDamage(float drop, float hp)
	{
		TomasController tomas = Level();
		Vector3 p = tomas.transform.position;
		tomas.transform.position = p + Vector3.up * drop;
		Run(3f);
		Assert.Equal(hp, tomas.playerChar.CurrentHitPoints, 0);
	}

	[Fact]
	public void NoInputWhileDisabledOrDeadAndResetReturnsToIdle()
	{
		TomasController tomas = Level();
		tomas.EnablePlayerInput = false;
		Input.SetAxis("Vertical", 1f);
		Run(0.5f);
		Assert.Equal(0f, tomas.Anim.GetFloat("Speed"));
		tomas.EnablePlayerInput = true;
		Run(0.5f);
		Assert.True(tomas.Anim.GetFloat("Speed") > 0.1f);
		// With the axis released, ResetAllCharacterActions returns the animator to Idle_01 within
		// one step.
		tomas.ResetAllCharacterActions();
		Input.SetAxis("Vertical", 0f);
		Engine.Step(Dt);
		Assert.True(InState(tomas, "Base Layer.Idle_01"));

		tomas.playerChar.ApplyDamage(1000f);
		Input.SetAxis("Vertical", 1f);
		Run(0.5f);
		// A dead character ignores movement input: it stays in Die and Speed stays 0.
		Assert.True(InState(tomas, "Base Layer.Die"));
		Assert.Equal(0f, tomas.Anim.GetFloat("Speed"));
	}

	[Fact]
	public void PlatformParentsWhileGroundedAndUnparentsOnExit()
	{
		TomasController tomas = Level();
		Vector3 p = tomas.transform.position;
		GameObject platform = Trigger<ParentPlayerOnPlatform>("Platform", p + Vector3.forward * 4f, new Vector3(2f, 2f, 2f));
		tomas.transform.position = p + Vector3.forward * 4f;
		Run(0.1f);
		// Standing in the platform trigger parents Tomas to it. Stepping off clears both
		// CurrentPlatform and the parent.
		Assert.Same(platform.transform, tomas.transform.parent);
		tomas.transform.position = p;
		Run(0.1f);
		Assert.Null(tomas.CurrentPlatform);
		Assert.Null(tomas.transform.parent);
	}

	/// <summary>A floor and a second character on it, its controller states named as its scripts test them.</summary>
	private static GameObject Menique<T>(bool capsule) where T : Component
	{
		GameObject floor = new GameObject("Floor");
		// The floor box is 1 high, centred 0.5 above an object at y -1, so it spans y -1 to 0 and
		// its top is at y 0.
		floor.transform.position = new Vector3(0f, -1f, 0f);
		BoxCollider b = floor.AddComponent<BoxCollider>();
		b.size = new Vector3(40f, 1f, 40f);
		b.center = new Vector3(0f, 0.5f, 0f);
		GameObject go = new GameObject("Menique");
		go.tag = "Player";
		// The capsule variant carries the collider that MeniqueCharacterController resizes. The
		// other variant uses a CharacterController centred at half of its 1.2 height.
		if (capsule) go.AddComponent<CapsuleCollider>().height = 1.2f;
		else
		{
			CharacterController cc = go.AddComponent<CharacterController>();
			cc.height = 1.2f;
			cc.center = new Vector3(0f, 0.6f, 0f);
		}
		go.AddComponent<Rigidbody>();
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		AnimatorState idle = c.AddState("Base Layer.Idle_01", 0);
		AnimatorState locom = c.AddState("Base Layer.Locomotion", 0);
		// The Locomotion state moves the character down as well as forward.
		locom.velocity = new Vector3(0f, -2f, 2f);
		locom.speedParameter = "Speed";
		// The jump state is named to match each script: ForwardJump for the capsule controller and
		// JumpLeftFoot for MeniqueController.
		AnimatorState jump = c.AddState(capsule ? "Base Layer.ForwardJump" : "Base Layer.JumpLeftFoot", 0);
		jump.loop = false;
		// The ColliderHeight curve reads 0.8 while jumping and 1.2 while idle or walking.
		jump.curves["ColliderHeight"] = 0.8f;
		idle.curves["ColliderHeight"] = locom.curves["ColliderHeight"] = 1.2f;
		// Idle leads to Locomotion when Speed exceeds 0.1 and to the jump when ForwardJump is set.
		// The jump does not loop and returns to Idle at its end (exitTime 1).
		idle.transitions.Add(new AnimatorTransition(locom.name, new AnimatorCondition("Speed", AnimatorConditionMode.Greater, 0.1f)));
		idle.transitions.Add(new AnimatorTransition(jump.name, new AnimatorCondition("ForwardJump", AnimatorConditionMode.If, 0f)));
		AnimatorTransition back = new AnimatorTransition(idle.name);
		back.exitTime = 1f;
		jump.transitions.Add(back);
		go.AddComponent<Animator>().runtimeAnimatorController = c;
		go.AddComponent<T>();
		// Runs 0.1 s so the new character's scripts start and it settles on the floor before the
		// caller drives it.
		Run(0.1f);
		return go;
	}

	[Fact]
	public void MeniqueWalksJumpsAndJumpEventsSetColliderAndGravity()
	{
		GameObject go = Menique<MeniqueController>(false);
		MeniqueController m = go.GetComponent<MeniqueController>();
		CharacterController cc = go.GetComponent<CharacterController>();
		Press("Jump");
		Run(0.1f);
		Assert.True(InState(m, "Base Layer.JumpLeftFoot"));
		// The animation events are sent by hand. JumpUpdateEvent applies the jump curve's 0.8
		// height and turns gravity off, and JumpEndEvent restores ColliderHeight and gravity.
		go.SendMessage("JumpUpdateEvent");
		Assert.Equal(0.8f, cc.height, 3);
		Assert.False(go.rigidbody.useGravity);
		go.SendMessage("JumpEndEvent");
		Assert.Equal(m.ColliderHeight, cc.height, 3);
		Assert.True(go.rigidbody.useGravity);
		Run(1.5f);

		Input.SetAxis("Vertical", 1f);
		Run(1f);
		Assert.True(InState(m, "Base Layer.Locomotion"));
		Assert.True(go.transform.position.z > 0.5f, "moved " + go.transform.position);
		m.Dead = true;
		Run(0.1f);
		Assert.True(go.GetComponent<Animator>().GetBool("Dead"));
	}

	[Fact]
	public void MeniqueCharacterControllerTakesAxesJumpsAndGroundsOnCollision()
	{
		GameObject go = Menique<MeniqueCharacterController>(true);
		Animator anim = go.GetComponent<Animator>();
		Assert.True(anim.GetBool("Grounded"));
		// A wall touched while standing on the floor leaves the character grounded.
		go.transform.position = new Vector3(0f, 0.6f, 0f);
		// The wall stands beside the character and overlaps it, while the floor contact keeps
		// Grounded true.
		Box("Wall", new Vector3(0.7f, 1f, 0f), new Vector3(0.4f, 2f, 2f));
		Run(0.1f);
		Assert.True(anim.GetBool("Grounded"));
		Input.SetAxis("Horizontal", 0.5f);
		Engine.Step(Dt);
		// Direction takes the Horizontal axis value unchanged within one step.
		Assert.Equal(0.5f, anim.GetFloat("Direction"));
		Input.SetAxis("Horizontal", 0f);
		// A press on a frame too short for a physics step is taken by the next step.
		Input.SetButton("Jump", true);
		Engine.Step(Dt / 2f);
		Input.SetButton("Jump", false);
		Engine.Step(Dt);
		Assert.True(anim.GetBool("ForwardJump"));
		Run(0.2f);
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.ForwardJump"));
		Assert.False(anim.GetBool("ForwardJump"));
		// In the jump state the capsule takes the jump curve's 0.8 height, and ForwardJump is
		// already cleared.
		Assert.Equal(0.8f, go.GetComponent<CapsuleCollider>().height, 3);
	}

	[Fact]
	public void HelpersReactToThePlayerEnteringTheirTriggers()
	{
		TomasController tomas = Level();
		GameObject player = tomas.gameObject;
		Vector3 p = player.transform.position;
		player.AddComponent<PlayerAnimTrigger>();
		PlayerEffects fx = player.AddComponent<PlayerEffects>();
		fx.DustTransf = new GameObject("DustPoint").transform;
		fx.DustTransf.parent = player.transform;
		fx.SlideDustPrefab = new GameObject("Dust").AddComponent<ParticleSystem>();
		// Dust spawns only in a zone tagged with SlideTriggerTag, which is why the hill object
		// gets that tag.
		fx.SlideTriggerTag = "SlideZone";
		Run(0.1f);
		GameObject hill = Trigger<AnimatorTriggerExtended>("Hill", p + Vector3.right * 3f, new Vector3(2f, 4f, 2f));
		hill.tag = "SlideZone";
		PlayerTurn turn = Trigger<PlayerTurn>("Turn", p + Vector3.left * 3f, new Vector3(2f, 4f, 2f)).GetComponent<PlayerTurn>();
		turn.Player = player.transform;

		player.transform.position = p + Vector3.right * 3f;
		Run(0.1f);
		Assert.True(tomas.Anim.GetBool("SlideHill") && tomas.Anim.GetBool("SlideHillJump"));
		// The dust is found among the player's children, since DustTransf is parented to the
		// player.
		ParticleSystem dust = player.GetComponentInChildren<ParticleSystem>();
		Assert.NotNull(dust);
		fx.DestroySlideDust();
		// DestroySlideDust removes the dust after a delay, and 4 s is enough for it to be gone.
		Run(4f);
		Assert.True(dust == null);
		player.transform.position = p;
		Run(0.1f);
		Assert.False(tomas.Anim.GetBool("SlideHill") || tomas.Anim.GetBool("SlideHillJump"));

		player.transform.position = p + Vector3.left * 3f;
		Run(2f);
		// The turn trigger's default angle leaves the player facing yaw 90.
		Assert.Equal(90f, player.transform.eulerAngles.y, 0);
	}

	[Theory]
	[InlineData(90f, 90f, 180f)]
	[InlineData(0f, -90f, 270f)]
	[InlineData(200f, -90f, 110f)]
	public void PlayerTurnTurnsByItsAngleFromTheEntryHeading(float yaw, float angle, float end)
	{
		GameObject player = Walker(new Vector3(0f, 0f, 10f));
		player.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
		PlayerTurn turn = Trigger<PlayerTurn>("Turn", Vector3.zero, new Vector3(2f, 4f, 2f)).GetComponent<PlayerTurn>();
		turn.Player = player.transform;
		turn.RotationAngle = angle;
		// One step with the player still outside lets the trigger start before it is entered.
		Engine.Step(Dt);
		player.transform.position = Vector3.zero;
		Run(0.1f);
		// At 0.1 s the yaw is still more than 45 degrees from the end, so the turn is spread over
		// time rather than snapping.
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(player.transform.eulerAngles.y, end)) > 45f, "yaw " + player.transform.eulerAngles.y);
		Run(2f);
		Assert.Equal(end, player.transform.eulerAngles.y, 0);
	}

	/// <summary>Adds a one-second state to the player's controller, entered from idle by a bool and left at its end.</summary>
	private static void AddState(TomasController t, string name, string flag)
	{
		RuntimeAnimatorController c = t.Anim.runtimeAnimatorController;
		AnimatorState s = c.AddState(name, 0);
		s.loop = false;
		s.length = 3f;
		s.curves["ColliderHeight"] = 0.8f;
		// The transition is inserted first among the first state's transitions, so this flag is
		// checked before the existing conditions.
		c.states[0].transitions.Insert(0, new AnimatorTransition(name, new AnimatorCondition(flag, AnimatorConditionMode.If, 0f)));
		AnimatorTransition back = new AnimatorTransition(c.states[0].name);
		// With exitTime 1, the new state returns to the first state once it has played through.
		back.exitTime = 1f;
		s.transitions.Add(back);
	}

	[Fact]
	public void ClimbMovesToTheClimbPointWithTheColliderRaisedThenStands()
	{
		TomasController tomas = Level();
		AddState(tomas, "Climb System.IdleToClimb", "IdleToClimb");
		CharacterController cc = tomas.GetComponent<CharacterController>();
		Vector3 p = tomas.transform.position;
		JumpTrigger jt = Trigger<JumpTrigger>("ClimbZone", p, new Vector3(2f, 4f, 2f)).GetComponent<JumpTrigger>();
		jt.JumpName = "IdleToClimb";
		Transform top = new GameObject("top").transform;
		top.position = p + new Vector3(0f, 1.5f, 0.5f);
		jt.ValidClimbPoints = new[] { top };
		Run(0.1f);
		Input.SetAxis("Vertical", 1f);
		Engine.Step(Dt);
		// Pushing forward inside the climb zone sets WallOutFront, which the Jump press then turns
		// into the climb.
		Assert.True(tomas.Anim.GetBool("WallOutFront"));
		Input.SetAxis("Vertical", 0f);
		Press("Jump");
		Run(0.7f);
		Assert.True(InState(tomas, "Climb System.IdleToClimb"));
		Assert.False(tomas.Anim.GetBool("IdleToClimb") || tomas.Anim.GetBool("WallOutFront"));
		Assert.Equal(string.Empty, tomas.JumpOverride);
		// After 0.7 s Tomas is within 0.05 of the climb point, with the collider 0.8 tall and its
		// centre raised to 0.85. Later the centre drops to 0.4, and finally the standing 1.2 and
		// 0.6 return.
		Assert.True((tomas.transform.position - top.position).magnitude < 0.05f, "at " + tomas.transform.position);
		Assert.Equal(0.8f, cc.height, 3);
		Assert.Equal(0.85f, cc.center.y, 3);
		Run(1.6f);
		Assert.Equal(0.4f, cc.center.y, 3);
		Run(0.9f);
		Assert.Equal(1.2f, cc.height, 3);
		Assert.Equal(0.6f, cc.center.y, 3);
	}

	[Fact]
	public void SlideHillRaisesTheColliderCentreUntilItsEndEvent()
	{
		TomasController tomas = Level();
		AddState(tomas, "Slide System.SlideHill", "SlideHill");
		// SlideHillCenterOffset 0.2 lifts the centre from 0.4, which is half of the 0.8 curve
		// height, to the 0.6 checked below.
		tomas.SlideHillCenterOffset = 0.2f;
		tomas.gameObject.AddComponent<PlayerAnimTrigger>();
		Trigger<AnimatorTriggerExtended>("Hill", tomas.transform.position, new Vector3(2f, 4f, 2f));
		Run(1.5f);
		Assert.True(InState(tomas, "Slide System.SlideHill"));
		CharacterController cc = tomas.GetComponent<CharacterController>();
		Assert.Equal(0.8f, cc.height, 3);
		Assert.Equal(0.6f, cc.center.y, 3);
		// SlideHillEndEvent clears both slide-hill flags.
		tomas.SendMessage("SlideHillEndEvent");
		Assert.False(tomas.Anim.GetBool("SlideHill") || tomas.Anim.GetBool("SlideHillJump"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TerrainPenetrationPushesTomasBackWhileMoving(bool fix)
	{
		TomasController tomas = Level();
		tomas.FixTerrainPenetration = fix;
		Input.SetAxis("Vertical", 1f);
		Run(1f);
		Vector3 p = tomas.transform.position;
		GameObject rock = new GameObject("Rock");
		// The rock spans from Tomas's height up to 0.3 above it. With the fix on, one step is
		// expected to push him back more than 0.2 along z, and without it he is not.
		rock.transform.position = p + Vector3.up * 0.15f;
		rock.AddComponent<BoxCollider>().size = new Vector3(2f, 0.3f, 2f);
		Engine.Step(Dt);
		Assert.Equal(fix, tomas.transform.position.z < p.z - 0.2f);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void MeniqueBackingUpInTheAirSnapsToTheGround(bool fix)
	{
		GameObject go = Menique<MeniqueController>(false);
		go.GetComponent<MeniqueController>().FixBackwardFlying = fix;
		Input.SetAxis("Vertical", 1f);
		Run(0.3f);
		Input.SetAxis("Vertical", -1f);
		Engine.Step(Dt);
		Vector3 p = go.transform.position;
		// The character is lifted to 0.08 above the floor while backing up. With the fix on, one
		// step snaps it to within 0.002 of y 0.
		go.transform.position = new Vector3(p.x, 0.08f, p.z);
		Engine.Step(Dt);
		Assert.Equal(fix, go.transform.position.y < 0.002f);
	}

	[Theory]
	[InlineData(OrientMethod.UseTargetDirection, 0f, 90f)]
	[InlineData(OrientMethod.UseTargetPosition, 1.5f, 270f)]
	public void PlayerOrientTurnsThePlayerOnEntering(OrientMethod method, float side, float yaw)
	{
		TomasController tomas = Level();
		// The trigger sits 4 units left, turned to yaw 90. UseTargetDirection copies the target's
		// heading, 90. UseTargetPosition, entered 1.5 right of the centre, faces toward the
		// target, which lies to the left, giving 270.
		Vector3 c = tomas.transform.position + Vector3.left * 4f;
		GameObject go = Trigger<PlayerOrient>("Orient", c, new Vector3(4f, 4f, 4f));
		go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		PlayerOrient o = go.GetComponent<PlayerOrient>();
		o.Method = method;
		o.OrientTarget = go.transform;
		tomas.transform.position = c + Vector3.right * side;
		Run(1.5f);
		Assert.Equal(yaw, tomas.transform.eulerAngles.y, 0);
	}

	[Fact]
	public void FootstepsFollowSpeedAndJumpAndLandingPlayTheJumpSound()
	{
		TomasController tomas = Level();
		PlayerSoundEffect fx = tomas.gameObject.AddComponent<PlayerSoundEffect>();
		fx.PlayerAnimator = tomas.Anim;
		AudioSource[] a = new AudioSource[4];
		for (int i = 0; i < 4; i++)
		{
			a[i] = new GameObject("Audio" + i).AddComponent<AudioSource>();
			a[i].clip = new AudioClip { length = 0.3f };
		}
		fx.CaminarTierra = a[0];
		fx.DeslizarTierra = a[1];
		fx.Salto = a[2];
		fx.Deslizando = a[3];
		Input.SetAxis("Vertical", 1f);
		Run(1f);
		Assert.True(a[0].isPlaying);
		// The footstep pitch is expected to be Speed times 1.5.
		Assert.Equal(tomas.Anim.GetFloat("Speed") * 1.5f, a[0].pitch, 1);
		Input.SetAxis("Vertical", 0f);
		Press("Jump");
		Run(0.1f);
		Assert.True(a[2].isPlaying);
		// Jumping stops the footsteps. The jump sound plays once during the jump and again on
		// landing.
		Assert.False(a[0].isPlaying);
		Run(0.5f);
		Assert.Equal(1, a[2].playCount);
		Run(1f);
		Assert.True(a[2].playCount > 1);
		Assert.False(a[0].isPlaying);
	}

	[Fact]
	public void HeadLookBendsTheSegmentTowardTheCameraTargetWhileEffectIsOn()
	{
		TomasController tomas = Level();
		Transform spine = new GameObject("Spine").transform, neck = new GameObject("Neck").transform;
		spine.SetParent(tomas.transform, false);
		spine.localPosition = Vector3.up;
		neck.SetParent(spine, false);
		neck.localPosition = Vector3.up * 0.4f;
		HeadLookController_IK head = tomas.gameObject.AddComponent<HeadLookController_IK>();
		head.segments = new[] { new BendingSegment { firstTransform = spine, lastTransform = neck } };
		Camera3P cam = Camera3P.Instance;
		// The camera is set up from the player and aims the head at a look target 2 units to the
		// right of the neck.
		cam.SetupFromPlayer();
		cam.HeadTargetMode = HeadTargetType.HeadTarget;
		cam.HeadTargetTransform = new GameObject("Look").transform;
		cam.HeadTargetTransform.position = neck.position + Vector3.right * 2f;
		Run(3f);
		Assert.Equal(1f, head.effect);
		Assert.Equal(cam.HeadTargetTransform.position, head.target);
		// At full effect the bend is shared along the segment, with the neck at yaw 60 and the
		// spine at 30.
		Assert.Equal(60f, neck.eulerAngles.y, 0);
		Assert.Equal(30f, spine.eulerAngles.y, 0);
		// Turning head look off brings the effect down to 0 within 3 s, and the neck returns to
		// yaw 0.
		cam.EnableHeadLook = false;
		Run(3f);
		Assert.Equal(0f, head.effect);
		Assert.Equal(0f, neck.eulerAngles.y, 1);
	}
}

/*
 * Drives gameplay scripts through the simulated engine and checks the state they leave. A walker
 * and its manager objects move into box triggers and hold Interaction for one frame, and the tests
 * then advance time in 0.02 s frames. The switch test follows a single interaction through the
 * door camera, the door animation and sound, and the totem's return. It uses hand-built two-state
 * animator controllers. Other tests cover the totem follow controller, trigger helpers, the
 * physics solver count, painting under the mouse, ground raycasting, the sample cube and a clamp
 * helper.
 */
using UnityEngine;
using Xunit;

public class PuzzleAndBehaviourTests : TestScene
{
	/// <summary>
	/// Builds a walker plus a manager object with a player manager and a GUI manager rooted at a
	/// new UI transform. The factory's GuiManager can only be assigned after AddManagers, because
	/// that call is what adds the ManagerFactoryGeneral component.
	/// </summary>
	private GameObject Player(Vector3 pos)
	{
		GameObject p = Walker(pos);
		GameObject mgr = new GameObject("Managers");
		mgr.AddComponent<PlayerManager>().Player = p.transform;
		GUIManagerGeneral gui = mgr.AddComponent<GUIManagerGeneral>();
		gui.UIRootTransform = new GameObject("UI Root").transform;
		AddManagers(mgr);
		mgr.GetComponent<ManagerFactoryGeneral>().GuiManager = gui;
		return p;
	}

	/// <summary>
	/// The controller starts in states[0] and moves to states[1] once the parameter named states[2]
	/// is set. The target state lasts 2 s and does not loop, so later asserts can time the door
	/// opening against it.
	/// </summary>
	private static Animator Anim(GameObject go, params string[] states)
	{
		Animator a = go.AddComponent<Animator>();
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		AnimatorState from = c.AddState(states[0], 0);
		AnimatorState to = c.AddState(states[1], 0);
		to.length = 2f;
		to.loop = false;
		from.transitions.Add(new AnimatorTransition(to.name, new AnimatorCondition(states[2], AnimatorConditionMode.If, 0f)));
		a.runtimeAnimatorController = c;
		return a;
	}

	/// <summary>Brings the player into the trigger at the origin and presses Interaction for a frame.</summary>
	private static void InteractAtOrigin(GameObject player)
	{
		// The first step runs with the player still outside the trigger, so the next step sees it
		// arrive inside.
		Engine.Step(0.02f);
		player.transform.position = Vector3.zero;
		Engine.Step(0.02f);
		// Interaction is held for exactly one step and then released, so the press counts once.
		Input.SetAxis("Interaction", 1f);
		Engine.Step(0.02f);
		Input.SetAxis("Interaction", 0f);
	}

	/// <summary>
	/// Runs once with the plain switch and once with the final-door switch, and both are expected
	/// to behave the same.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void InteractingAtSwitchOpensDoorThenRestoresTotemAndLightsFire(bool final)
	{
		GameObject player = Player(new Vector3(0f, 0f, -10f));
		GameObject door = new GameObject("Door");
		DoorLogic doorLogic = door.AddComponent<DoorLogic>();
		doorLogic.DoorAnimator = Anim(door, "Base Layer.Cerrada", "Base Layer.Abrir", "Abrir");
		doorLogic.DoorAudio = door.AddComponent<AudioSource>();
		doorLogic.DoorAudio.clip = new AudioClip { length = 5f };
		doorLogic.AudioStartAt = 0.5f;
		GameObject totem = new GameObject("Totem");
		totem.transform.position = new Vector3(3f, 0f, -10f);
		totem.AddComponent<CharacterController>();
		SmoothFollowController follow = totem.AddComponent<SmoothFollowController>();
		follow.target = player.transform;
		Animator totemAnim = new GameObject("TotemMesh").AddComponent<Animator>();
		totemAnim.transform.parent = totem.transform;
		Transform fire = new GameObject("Fire").transform;
		fire.gameObject.AddComponent<ParticleSystem>().Stop();
		Light light = fire.gameObject.AddComponent<Light>();
		light.enabled = false;
		GameObject sw = Box("DoorSwitch", new Vector3(0f, 0f, 0f), new Vector3(2f, 2f, 2f), true);
		// dynamic lets one variable hold either switch type, since both expose the same member
		// names used below.
		dynamic logic = final ? sw.AddComponent<FinalDoorSwitchLogic>() : sw.AddComponent<DoorSwitchLogic>();
		logic.DoorAnimator = doorLogic.DoorAnimator;
		logic.SwitchAnim = Anim(sw, "Base Layer.Desactivado", "Base Layer.Activado", "Activo");
		logic.Fire = fire;
		logic.TotemFollowControl = follow;
		logic.CustomTarget = new GameObject("Socket").transform;
		logic.SmoothTime = 4f;
		logic.RenderCamera = true;
		logic.DoorCamera = new GameObject("DoorCamera");
		logic.Message = sw.AddComponent<InteractiveMessage>();
		logic.Message.MessagePrefab = new GameObject("Prompt").AddComponent<UILabel>().gameObject;
		logic.Message.Events.Add(new EventDelegate(logic, "OpenDoor"));
		// Right after the press, the door is open, the door camera is on, the totem is retargeted
		// to the socket and its animator is off.
		InteractAtOrigin(player);
		Assert.True(doorLogic.IsOpen && logic.IsActive && logic.DoorCamera.activeSelf);
		Assert.Same(logic.CustomTarget, follow.target);
		Assert.False(totemAnim.enabled);
		// 100 frames are 2 s; by then the switch has reached its activated state and the prompt is
		// hidden.
		Engine.Run(100, 0.02f);
		Assert.True(logic.SwitchAnim.GetCurrentAnimatorStateInfo(0).IsName("Activado"));
		Assert.False(logic.Message.ShowMessage);
		Assert.True(logic.DoorCamera.activeSelf);
		// 200 more frames bring the run to about 6 s after the press. The door camera is off again
		// and the door sound has not started yet.
		Engine.Run(200, 0.02f);
		Assert.False(logic.DoorCamera.activeSelf);
		Assert.False(doorLogic.DoorAudio.isPlaying);
		// The door starts opening at 5.8 s; its sound halfway through the 2 s opening.
		Engine.Run(60, 0.02f);
		Assert.True(doorLogic.DoorAnimator.GetCurrentAnimatorStateInfo(0).IsName("Abrir"));
		Assert.True(doorLogic.DoorAudio.isPlaying);
		// The door sound has started only once, even though it is checked while the opening runs.
		Assert.Equal(1, doorLogic.DoorAudio.playCount);
		Engine.Run(40, 0.02f);
		// Once the 2 s opening is over, both the door trigger and the switch trigger are expected
		// to be cleared.
		Assert.False(doorLogic.DoorAnimator.GetBool("Abrir") || logic.SwitchAnim.GetBool("Activo"));
		Assert.Same(player.transform, follow.target);
		// After the restore the follow controller's smooth time is 8, not the 4 given to the
		// switch.
		Assert.Equal(8f, follow.SmoothTime);
		Assert.True(totemAnim.enabled && light.enabled && fire.GetComponent<ParticleSystem>().isPlaying);
	}

	/// <summary>
	/// The follow controller starts disabled and is only switched on by the message event, yet
	/// within 1 s it must bring the totem onto the player.
	/// </summary>
	[Fact]
	public void FollowControllerEnabledByMessageEventStartsBeforeItFollows()
	{
		GameObject player = Player(new Vector3(0f, 0f, -10f));
		GameObject totem = new GameObject("Totem");
		totem.AddComponent<CharacterController>();
		SmoothFollowController follow = totem.AddComponent<SmoothFollowController>();
		follow.target = player.transform;
		follow.enabled = false;
		InteractiveMessage message = Box("Message", Vector3.zero, new Vector3(2f, 2f, 2f), true).AddComponent<InteractiveMessage>();
		message.MessagePrefab = new GameObject("Prompt").AddComponent<UILabel>().gameObject;
		message.Events.Add(new EventDelegate(follow, "EnableComponent"));
		InteractAtOrigin(player);
		Engine.Run(50, 0.02f);
		Assert.True(Vector3.Distance(player.transform.position, totem.transform.position) < 0.1f, "totem at " + totem.transform.position);
	}

	[Fact]
	public void ActiveTotemFollowsPlayerAndRestsWhenDeactivated()
	{
		GameObject player = Player(new Vector3(5f, 0f, 5f));
		GameObject go = new GameObject("Totem");
		go.AddComponent<Rigidbody>();
		TotemActivator totem = go.AddComponent<TotemActivator>();
		totem.Controller = go.AddComponent<CharacterController>();
		totem.FollowControl = go.AddComponent<SmoothFollowController>();
		totem.FollowControl.enabled = false;
		totem.TotemTarget = new GameObject("TotemTarget").transform;
		totem.TotemTarget.parent = go.transform;
		totem.FollowControl.target = totem.TotemTarget;
		totem.Totem = new GameObject("Mesh");
		totem.Totem.AddComponent<Animator>();
		Engine.Step(0.02f);
		// Activation happens after one step, so the components have already run their first frame.
		totem.ActivateTotemFollow();
		// Turned 90° about Y, the player faces +X and its right side points to -Z.
		player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		Engine.Run(100, 0.02f);
		// With the player at (5,0,5), the expected spot is one unit ahead, 1.5 up and one unit to
		// the right.
		Vector3 beside = new Vector3(6f, 1.5f, 4f);
		Assert.True(Vector3.Distance(beside, go.transform.position) < 0.1f, "totem at " + go.transform.position);
		// While it follows, the totem's rigidbody is kinematic.
		Assert.True(go.rigidbody.isKinematic && totem.IsActive());
		player.transform.position = new Vector3(20f, 0f, 5f);
		// ForcePosition keeps the same offset from the moved player: (20,0,5) gives (21,1.5,4).
		totem.ForcePosition();
		Assert.True(Vector3.Distance(new Vector3(21f, 1.5f, 4f), go.transform.position) < 1e-4f);
		// Deactivation puts the target back under the totem and turns off the controller and the
		// kinematic flag.
		totem.DeactivateTotemFollow();
		Assert.Same(go.transform, totem.TotemTarget.parent);
		Assert.False(totem.IsActive() || totem.Controller.enabled || go.rigidbody.isKinematic);
	}

	/// <summary>
	/// Rows cover a live Player, which is placed, an Enemy, which changes nothing, and a dead
	/// Player, which disables the wall but is not placed.
	/// </summary>
	[Theory]
	[InlineData("Player", false, true)]
	[InlineData("Enemy", false, false)]
	[InlineData("Player", true, false)]
	public void EnteringTriggerDisablesCollidersStoresPositionAndLogs(string tag, bool dead, bool placed)
	{
		GameObject p = Player(new Vector3(0f, 0f, -10f));
		p.tag = tag;
		PlayerCharacter pc = p.AddComponent<PlayerCharacter>();
		pc.CurrentHitPoints = 60f;
		pc.CurrentState = dead ? CharacterStatus.Dead : CharacterStatus.Normal;
		GameObject trig = Box("Trigger", Vector3.zero, new Vector3(2f, 2f, 2f), true);
		Collider wall = Box("Wall", new Vector3(5f, 0f, 0f), Vector3.one).GetComponent<Collider>();
		trig.AddComponent<ColliderDisabler>().Colliders = new[] { wall };
		sc_Position position = trig.AddComponent<sc_Position>();
		position.Position = 3;
		trig.AddComponent<DebugCollider>();
		// The handler keeps only the last message logged.
		string logged = null;
		Application.logMessageReceived += (text, stack, type) => logged = text;
		Engine.Step(0.02f);
		p.transform.position = Vector3.zero;
		Engine.Step(0.02f);
		// The logged text is "Player" for every row, the walker's name, whatever its tag.
		Assert.Equal("Player", logged);
		Assert.Equal(tag != "Player", wall.enabled);
		// Only a live Player gets position 3 and has its hit points copied; otherwise both stay 0.
		Assert.Equal(placed ? 3f : 0f, pc.PositionId);
		Assert.Equal(placed ? 60f : 0f, position.CheckHitPoints);
	}

	[Fact]
	public void PhysicsOptimizerMultipliesSolverCountOnEveryThirdFrame()
	{
		// With 6 iterations, frames 3 and 6 are expected to show 12 and the others 6.
		Physics.solverIterationCount = 6;
		new GameObject("Physics").AddComponent<PhysicsOptimizer>();
		int[] counts = new int[6];
		for (int i = 0; i < 6; i++)
		{
			Engine.Step(0.02f);
			counts[i] = Physics.solverIterationCount;
		}
		// The global count is put back before the assert, so a failing assert still leaves 6 for
		// later tests.
		Physics.solverIterationCount = 6;
		Assert.Equal(new[] { 6, 6, 12, 6, 6, 12 }, counts);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void HeldMousePaintsTexelUnderCursorOnMeshColliderOnly(bool mesh)
	{
		GameObject cam = new GameObject("Camera");
		cam.AddComponent<Camera>();
		PaintMeshCollider paint = cam.AddComponent<PaintMeshCollider>();
		GameObject wall = new GameObject("Wall");
		wall.transform.position = new Vector3(0f, 0f, 5f);
		if (mesh)
			wall.AddComponent<MeshCollider>();
		else
			wall.AddComponent<BoxCollider>();
		Texture2D tex = new Texture2D(256, 256) { name = "Stone" };
		wall.AddComponent<Renderer>().sharedMaterial = new Material { mainTexture = tex };
		// The mouse sits at the screen centre, which looks straight at the wall 5 units ahead.
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Input.SetMouseButton(0, true);
		Engine.Step(0.02f);
		// A centre hit falls at texture coordinate 0.5, and 0.5 × 256 gives texel 128. A
		// BoxCollider hit leaves the fields at 0 and "".
		Assert.Equal(mesh ? 128 : 0, paint.pixelx);
		Assert.Equal(mesh ? 128 : 0, paint.pixely);
		Assert.Equal(mesh ? "Stone" : "", paint.texName);
		Assert.Equal(mesh, tex.GetPixel(128, 128) == Color.magenta);
	}

	[Theory]
	[InlineData(0, 4f)]
	[InlineData(2, 0f)]
	public void TerrainRaycastMeasuresGroundBelowOutsideExcludedLayers(int layer, float expected)
	{
		// The ground's top is at y = 1, so a ray from y = 5 hits it after 4. Layer 2 is Unity's
		// Ignore Raycast layer, and that row expects no hit, read as 0.
		Box("Ground", new Vector3(0f, 0.5f, 0f), new Vector3(10f, 1f, 10f)).layer = layer;
		TerrainRaycastDebug debug = new GameObject("Debug").AddComponent<TerrainRaycastDebug>();
		debug.RayOrigin = new GameObject("Origin").transform;
		debug.RayOrigin.position = new Vector3(0f, 5f, 0f);
		Engine.Step(0.02f);
		Assert.Equal(expected, debug.HitDistance, 3);
	}

	[Fact]
	public void SampleCubeMovesAndTurnsInPingPongAndInfoButtonOpensPage()
	{
		GameObject cube = new GameObject("Cube");
		cube.AddComponent<MoveSample>();
		cube.AddComponent<RotateSample>();
		cube.AddComponent<SampleInfo>();
		// After 56 frames (1.12 s) the cube has reached x = 2.
		Engine.Run(56, 0.02f);
		Assert.Equal(2f, cube.transform.position.x, 1);
		// At 1.42 s it has turned 90° about X.
		Engine.Run(15, 0.02f);
		Assert.True(Quaternion.Angle(Quaternion.Euler(90f, 0f, 0f), cube.transform.rotation) < 1f);
		// At 2.22 s the cube is back at x = 0, and no page has been opened yet.
		Engine.Run(40, 0.02f);
		Assert.Equal(0f, cube.transform.position.x, 1);
		Assert.Null(Application.openedURL);
		GUI.Click("http://itween.pixelplacement.com");
		Engine.Step(0.02f);
		Assert.Equal("http://itween.pixelplacement.com", Application.openedURL);
	}

	/// <summary>
	/// 5 in [-1,1] with base 0 gives 0, and 25 in [0,5] with base 10 gives 5.
	/// </summary>
	[Theory]
	[InlineData(5f, -1f, 1f, 0f, 0f)]
	[InlineData(25f, 0f, 5f, 10f, 5f)]
	public void ClampOnBaseWrapsValuesOutsideBase(float value, float min, float max, float clampBase, float expected)
	{
		Assert.Equal(expected, MathHelper.ClampOnBase(value, min, max, clampBase), 3);
	}
}

/*
 * Exercises camera, trigger, puzzle, path and follower scripts by building small scenes in code,
 * advancing the frame loop with Engine.Step and Engine.Run, then asserting on positions, flags and
 * component states. Most trigger tests first run one frame with the player or walker outside a
 * 2-unit box, then move it to the origin so the next frames see an entry; moving it back out gives
 * an exit. The camera tests share BuildCamera and the path tests share PathOf. Frame counts are
 * chosen against the times under test, for example 60 frames of 0.02 s to outlast a 1 s wait.
 */
using UnityEngine;
using Xunit;

public class CameraAndPuzzleTests : TestScene
{
	/// <summary>
	/// Player tagged Player with its targetLookAt child at height 1, a PlayerManager pointing at it,
	/// and a main camera with Camera3P, three units behind at level pitch.
	/// </summary>
	private Camera3P BuildCamera(out GameObject player)
	{
		player = new GameObject("Player");
		player.tag = "Player";
		GameObject look = new GameObject("targetLookAt");
		look.transform.parent = player.transform;
		look.transform.localPosition = new Vector3(0f, 1f, 0f);
		new GameObject("PlayerManager").AddComponent<PlayerManager>().Player = player.transform;
		GameObject camGo = new GameObject("Main Camera");
		camGo.tag = "MainCamera";
		camGo.AddComponent<Camera>();
		Camera3P cam = camGo.AddComponent<Camera3P>();
		// Zero pitch with smoothing off lets one frame place the camera exactly at the target plus
		// (0,0,-3). The position checks in these tests compare to three decimals.
		cam.mouseY = 0f;
		cam.Distance = 3f;
		cam.EnableSmoothing = false;
		return cam;
	}

	[Fact]
	public void CameraSetsUpFromPlayerAndStaysBehindTarget()
	{
		GameObject player;
		Camera3P cam = BuildCamera(out player);
		// One 0.02 s frame is enough for Camera3P to take the player's targetLookAt child as its
		// target. With that child at (0,1,0), zero yaw and distance 3, the camera must stand at
		// (0,1,-3).
		Engine.Step(0.02f);
		Assert.Same(player.transform.FindChild("targetLookAt"), cam.TargetLookAt);
		Assert.Equal(0f, cam.transform.position.x, 3);
		Assert.Equal(1f, cam.transform.position.y, 3);
		Assert.Equal(-3f, cam.transform.position.z, 3);
	}

	[Fact]
	public void ThickWallPullsCameraInFrontOfIt()
	{
		GameObject player;
		Camera3P cam = BuildCamera(out player);
		// Wall from z -1.2 to -0.7 between the target (z 0) and the camera (z -3).
		// One occlusion pass only, so the first hit distance alone places the camera.
		cam.MaxOcclusionChecks = 0;
		Box("Rock", new Vector3(0f, 1f, -0.95f), new Vector3(4f, 4f, 0.5f));
		// After two frames the camera must be on the target's side of the wall's face at z -0.7. A
		// line from the target back to the camera must meet no collider.
		Engine.Run(2, 0.02f);
		RaycastHit hit;
		Assert.True(cam.transform.position.z > -0.7f, "camera at z " + cam.transform.position.z);
		Assert.False(Physics.Linecast(cam.TargetLookAt.position, cam.transform.position, out hit));
	}

	[Fact]
	public void CameraControlTriggerDisablesCameraThenRestoresAfterWait()
	{
		GameObject player;
		Camera3P cam = BuildCamera(out player);
		player.AddComponent<CharacterController>();
		player.transform.position = new Vector3(0f, 0f, 10f);
		// The trigger box spans y 0..2 around the origin, so the player at the origin is inside
		// it, while its start at z 10 is well outside.
		GameObject trig = Box("CamTrigger", new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 2f), true);
		trig.AddComponent<CameraControlTrigger>().DeactivateControlTime = 1f;
		// This frame registers the player outside, so moving it to the origin counts as an entry
		// on the following frames.
		Engine.Step(0.02f);
		player.transform.position = Vector3.zero;
		Engine.Run(2, 0.02f);
		Assert.False(cam.EnableUpdate);
		Assert.False(cam.EnablePlayerInput);
		Assert.False(cam.PreventCameraOcclusion);
		// Leaving and entering again before the restore keeps the values saved at the first entry.
		player.transform.position = new Vector3(0f, 0f, 10f);
		Engine.Step(0.02f);
		player.transform.position = Vector3.zero;
		// Sixty frames are 1.2 s, more than the 1 s DeactivateControlTime, so the restore has run.
		// The values come back true, the ones saved at the first entry, not the false ones in
		// force at the second entry.
		Engine.Run(60, 0.02f);
		Assert.True(cam.EnableUpdate);
		Assert.True(cam.EnablePlayerInput);
		Assert.True(cam.PreventCameraOcclusion);
	}

	[Fact]
	public void TunnelEntranceEnablesExitTogglesLinkedTunnelAndRestarts()
	{
		GameObject player = Walker(new Vector3(0f, 0f, 10f));
		GameObject entrance = Box("Entrance", Vector3.zero, new Vector3(2f, 2f, 2f), true);
		GameObject exit = Box("Exit", new Vector3(0f, 0f, 20f), new Vector3(2f, 2f, 2f), true);
		exit.GetComponent<Collider>().enabled = false;
		GameObject other = Box("OtherEntrance", new Vector3(0f, 0f, -20f), new Vector3(2f, 2f, 2f), true);
		TunnelTrigger tunnel = entrance.AddComponent<TunnelTrigger>();
		tunnel.TunnelExit = exit.GetComponent<Collider>();
		// The second TunnelTrigger sits on the far entrance, and entering this one must switch
		// that one's collider off too.
		tunnel.TunnelToogle = other.AddComponent<TunnelTrigger>();
		Engine.Step(0.02f);
		player.transform.position = Vector3.zero;
		Engine.Run(2, 0.02f);
		Assert.True(exit.GetComponent<Collider>().enabled);
		Assert.False(entrance.GetComponent<Collider>().enabled);
		Assert.False(other.GetComponent<Collider>().enabled);
		// RestartTunnel is checked with no frame in between, so it must switch the colliders
		// itself: exit off, entrance back on.
		tunnel.RestartTunnel();
		Assert.False(exit.GetComponent<Collider>().enabled);
		Assert.True(entrance.GetComponent<Collider>().enabled);
	}

	/// <summary>
	/// The ground box is centred at y 1 with height 1, so its top is at 1.5. The rock at y 5 drops
	/// 3.5 onto it; with no ground it stays at 5 and HitDistance stays 0.
	/// </summary>
	[Theory]
	[InlineData(true, 1.5f)]
	[InlineData(false, 5f)]
	public void VerticalPlacementDropsOntoGroundBelow(bool ground, float expectedY)
	{
		if (ground)
			Box("Ground", new Vector3(0f, 1f, 0f), new Vector3(10f, 1f, 10f));
		GameObject rock = new GameObject("Rock");
		rock.transform.position = new Vector3(0f, 5f, 0f);
		VerticalPlacement place = rock.AddComponent<VerticalPlacement>();
		Engine.Step(0.02f);
		Assert.Equal(expectedY, rock.transform.position.y, 3);
		Assert.Equal(ground ? 3.5f : 0f, place.HitDistance, 3);
	}

	[Theory]
	[InlineData(true, true, false)]
	[InlineData(true, false, true)]
	[InlineData(false, true, true)]
	public void FinalPuzzleOpensOnlyWhenExecutedAndAllTorchesOut(bool executed, bool allOut, bool activatorStays)
	{
		GameObject go = new GameObject("Puzzle");
		FinalPuzzleSystem puzzle = go.AddComponent<FinalPuzzleSystem>();
		puzzle.IsActivator = true;
		puzzle.Activator = new GameObject("Activator");
		puzzle.ToActivate = new GameObject("Door");
		puzzle.ToActivate.SetActive(false);
		puzzle.Antorcha1 = new GameObject("T1");
		puzzle.Antorcha2 = new GameObject("T2");
		puzzle.Antorcha3 = new GameObject("T3");
		puzzle.ActivateList = new[] { new GameObject("Flame") };
		// Only the first two torches are in DeactivateList, so the third is out only when allOut
		// switches it off by hand. The door opens only in the case where ExecuteSystem also ran.
		puzzle.DeactivateList = new[] { puzzle.Antorcha1, puzzle.Antorcha2 };
		puzzle.ActivateList[0].SetActive(false);
		if (allOut)
			puzzle.Antorcha3.SetActive(false);
		if (executed)
			go.SendMessage("ExecuteSystem");
		Engine.Run(2, 0.02f);
		// Flame comes on whenever ExecuteSystem ran, torches or not. The door and the activator
		// always end in opposite states.
		Assert.Equal(executed, puzzle.ActivateList[0].activeSelf);
		Assert.Equal(activatorStays, puzzle.Activator.activeSelf);
		Assert.Equal(!activatorStays, puzzle.ToActivate.activeSelf);
	}

	/// <summary>
	/// Angles are brought into range by whole turns and then clamped. 720 wraps to 0 and -400 to
	/// -40, both inside -45..85, while 100 and -50 are clamped to 85 and -45.
	/// </summary>
	[Theory]
	[InlineData(100f, -45f, 85f, 85f)]
	[InlineData(-50f, -45f, 85f, -45f)]
	[InlineData(720f, -45f, 85f, 0f)]
	[InlineData(-400f, -45f, 85f, -40f)]
	public void ClampAngleClampsWithinLimits(float angle, float min, float max, float expected)
	{
		Assert.Equal(expected, MathHelper.ClampAngle(angle, min, max), 3);
		// ClampOnBase with a base of 360 must agree with ClampAngle in every case.
		Assert.Equal(expected, MathHelper.ClampOnBase(angle, min, max, 360f), 3);
	}

	[Fact]
	public void PathTriggerMovesTargetAlongPathOnEnterAndPausesOnExit()
	{
		GameObject player = Walker(new Vector3(0f, 0f, 10f));
		GameObject trig = Box("PathTrigger", Vector3.zero, new Vector3(2f, 2f, 2f), true);
		iTweenGlobalPath path = new GameObject("Path").AddComponent<iTweenGlobalPath>();
		for (int i = 0; i < 3; i++)
		{
			GameObject node = new GameObject("Node" + i);
			// Nodes at x 0, 5 and 10 on z 30 make a straight 10-unit path starting where the
			// platform stands.
			node.transform.position = new Vector3(i * 5f, 0f, 30f);
			path.nodes.Add(node.transform);
		}
		PathTrigger pt = trig.AddComponent<PathTrigger>();
		pt.Path = path;
		pt.target = new GameObject("Platform");
		pt.target.transform.position = new Vector3(0f, 0f, 30f);
		pt.ExitAction = PathControl.Pause;
		pt.EnterEvents = new System.Collections.Generic.List<EventDelegate>();
		pt.ExitEvents = new System.Collections.Generic.List<EventDelegate>();
		Engine.Step(0.02f);
		player.transform.position = Vector3.zero;
		// Twenty-five frames of 0.04 s are one second. By then the platform must be moving along
		// the path but not yet at its last node at x 10.
		Engine.Run(25, 0.04f);
		float x = pt.target.transform.position.x;
		Assert.True(x > 0f && x < 10f, "x " + x);
		player.transform.position = new Vector3(0f, 0f, 10f);
		// Two frames let the exit register and pause the tween. The x read afterwards must then
		// hold for ten more frames.
		Engine.Run(2, 0.04f);
		x = pt.target.transform.position.x;
		Engine.Run(10, 0.04f);
		Assert.Equal(x, pt.target.transform.position.x, 4);
		// Pause only disables the iTween component, so it is still on the platform.
		Assert.NotNull(pt.target.GetComponent<iTween>());
	}

	[Fact]
	public void DeactivateControlRestoresSavedSettingsAfterItsTime()
	{
		GameObject player;
		Camera3P cam = BuildCamera(out player);
		Engine.Step(0.02f);
		// The camera is off for 0.5 s. Five frames later (0.1 s) it is still off; after thirty
		// more (0.7 s in all) the saved settings are back.
		cam.DeactivateControl(0.5f, true);
		Engine.Run(5, 0.02f);
		Assert.False(cam.EnableUpdate);
		Assert.False(cam.PreventCameraOcclusion);
		Engine.Run(30, 0.02f);
		Assert.True(cam.EnableUpdate);
		Assert.True(cam.EnablePlayerInput);
		Assert.True(cam.PreventCameraOcclusion);
	}

	/// <summary>
	/// Mouse X of 10 becomes a yaw of 40 within one frame. Mouse Y is inverted and clamped, so -100
	/// lands on the 85 upper pitch limit and +100 on the -45 lower one.
	/// </summary>
	[Theory]
	[InlineData(-100f, 85f, false)]
	[InlineData(100f, -45f, true)]
	public void MouseAxesOrbitCameraWithinPitchLimits(float mouseYAxis, float pitch, bool cursor)
	{
		GameObject player;
		Camera3P cam = BuildCamera(out player);
		cam.ShowCursor = cursor;
		// Screen.showCursor starts opposite to ShowCursor, so the check after the frame shows that
		// Camera3P applied its own setting.
		Screen.showCursor = !cursor;
		Input.SetAxis("Mouse X", 10f);
		Input.SetAxis("Mouse Y", mouseYAxis);
		Engine.Step(0.02f);
		Assert.Equal(cursor, Screen.showCursor);
		// Screen.showCursor is static state that outlives this test, so it is set back to true.
		Screen.showCursor = true;
		Assert.Equal(40f, cam.mouseX, 3);
		Assert.Equal(pitch, cam.mouseY, 3);
		// The camera orbits at distance 3: the offset (0,0,-3) is turned by the pitch and a yaw of
		// 40, then added to the target, and must match within 0.001.
		Vector3 expected = cam.TargetLookAt.position + Quaternion.Euler(pitch, 40f, 0f) * new Vector3(0f, 0f, -3f);
		Assert.True(Vector3.Distance(expected, cam.transform.position) < 0.001f, "camera at " + cam.transform.position);
	}

	/// <summary>
	/// The camera is pulled in when the blocker is a trigger and RaycastHitTrigger is on, or when
	/// it is a thin 0.1 prop tagged Wall. A trigger that is not hit, or an untagged thin prop,
	/// leaves the camera at z -3.
	/// </summary>
	[Theory]
	[InlineData(true, false, 0.5f, "Untagged", false)]
	[InlineData(true, true, 0.5f, "Untagged", true)]
	[InlineData(false, false, 0.1f, "Untagged", false)]
	[InlineData(false, false, 0.1f, "Wall", true)]
	public void OcclusionCountsTriggersAndThinPropsOnlyAsConfigured(bool trigger, bool hitTrigger, float thickness, string tag, bool pulled)
	{
		GameObject player;
		Camera3P cam = BuildCamera(out player);
		cam.RaycastHitTrigger = hitTrigger;
		Box("Blocker", new Vector3(0f, 1f, -0.95f), new Vector3(4f, 4f, thickness), trigger).tag = tag;
		Engine.Run(3, 0.02f);
		float z = cam.transform.position.z;
		// Pulled means in front of the blocker's face at z -0.9. Not pulled means exactly at the
		// full distance, z -3.
		Assert.True(pulled ? z > -0.9f : Mathf.Abs(z + 3f) < 0.001f, "camera at z " + z);
	}

	[Fact]
	public void CameraInsidePlayerHidesBodyUntilZoomedOut()
	{
		GameObject player;
		Camera3P cam = BuildCamera(out player);
		player.AddComponent<CharacterController>();
		GameObject body = new GameObject("Body");
		body.transform.parent = player.transform;
		body.AddComponent<SkinnedMeshRenderer>();
		// A near limit of 0.1 lets the distance of 0.2 stand, close enough to count as inside the
		// player. Occlusion is off, so nothing else moves the camera.
		cam.DistanceNearLimit = 0.1f;
		cam.Distance = 0.2f;
		cam.PreventCameraOcclusion = false;
		Engine.Run(2, 0.02f);
		Assert.False(body.activeSelf);
		Input.SetAxis("Mouse ScrollWheel", -1f);
		Engine.Run(2, 0.02f);
		// With the target at z 0, level pitch and zero yaw, z -3.6 means the scroll took the
		// distance from 0.2 to 3.6. The body is shown again once the camera is out.
		Assert.Equal(-3.6f, cam.transform.position.z, 3);
		Assert.True(body.activeSelf);
	}

	/// <summary>
	/// HeadTarget gives the target transform's position (3,2,1). MouseTarget, with the mouse at
	/// screen centre, gives z 4, where the view meets the front of the 2-unit box centred at z 5.
	/// </summary>
	[Theory]
	[InlineData(HeadTargetType.CameraForward, 0f, 1f, 2f)]
	[InlineData(HeadTargetType.HeadTarget, 3f, 2f, 1f)]
	[InlineData(HeadTargetType.MouseTarget, 0f, 1f, 4f)]
	public void HeadLookFadesInTowardEachTargetTypeAndOut(HeadTargetType mode, float x, float y, float z)
	{
		GameObject player;
		Camera3P cam = BuildCamera(out player);
		HeadLookController_IK head = player.AddComponent<HeadLookController_IK>();
		cam.HeadTargetMode = mode;
		cam.HeadTargetTransform = new GameObject("HeadTarget").transform;
		cam.HeadTargetTransform.position = new Vector3(3f, 2f, 1f);
		Box("Screen", new Vector3(0f, 1f, 5f), new Vector3(2f, 2f, 2f));
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Engine.Run(100, 0.02f);
		// A hundred frames, two seconds, are enough for effect to reach 1. Another hundred after
		// EnableHeadLook is cleared bring it back to 0.
		Assert.Equal(1f, head.effect);
		Assert.True(Vector3.Distance(new Vector3(x, y, z), head.target) < 0.001f, "head target " + head.target);
		cam.EnableHeadLook = false;
		Engine.Run(100, 0.02f);
		Assert.Equal(0f, head.effect);
	}

	/// <summary>
	/// Builds a path of one new node GameObject per point, placed at that point in world space and
	/// in the order given.
	/// </summary>
	private static iTweenGlobalPath PathOf(params Vector3[] points)
	{
		iTweenGlobalPath path = new GameObject("Path").AddComponent<iTweenGlobalPath>();
		foreach (Vector3 p in points)
		{
			GameObject node = new GameObject("Node");
			node.transform.position = p;
			path.nodes.Add(node.transform);
		}
		return path;
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CameraPathTriggerMovesCameraOrCustomTargetAlongPath(bool custom)
	{
		GameObject player;
		Camera3P cam = BuildCamera(out player);
		player.AddComponent<CharacterController>();
		player.transform.position = new Vector3(0f, 0f, 10f);
		CameraPathTrigger trig = Box("CamPath", Vector3.zero, new Vector3(2f, 2f, 2f), true).AddComponent<CameraPathTrigger>();
		trig.Path = PathOf(new Vector3(10f, 5f, 0f), new Vector3(20f, 5f, 0f));
		trig.AnimTime = 1f;
		GameObject moved = custom ? new GameObject("Dolly") : cam.gameObject;
		if (custom)
			trig.CustomTarget = moved.transform;
		Engine.Step(0.02f);
		player.transform.position = Vector3.zero;
		// Sixty frames are 1.2 s, past AnimTime of 1 s, so the moved object must stand on the
		// path's last node, (20,5,0).
		Engine.Run(60, 0.02f);
		Assert.False(cam.EnableUpdate);
		Assert.True(Vector3.Distance(new Vector3(20f, 5f, 0f), moved.transform.position) < 0.001f, "at " + moved.transform.position);
		// The camera stays away from the end point only when CustomTarget takes the move.
		Assert.Equal(custom, Vector3.Distance(new Vector3(20f, 5f, 0f), cam.transform.position) > 1f);
	}

	[Theory]
	[InlineData(PathControl.Resume, true)]
	[InlineData(PathControl.Stop, false)]
	[InlineData(PathControl.Delete, false)]
	public void PathTriggerEnterActsOnPausedTween(PathControl action, bool moves)
	{
		GameObject player = Walker(new Vector3(0f, 0f, 10f));
		PathTrigger pt = Box("PathTrigger", Vector3.zero, new Vector3(2f, 2f, 2f), true).AddComponent<PathTrigger>();
		pt.Path = PathOf(new Vector3(0f, 0f, 30f), new Vector3(10f, 0f, 30f));
		pt.RenderPathLine = true;
		pt.UseLineNodes = true;
		pt.PathLine = pt.gameObject.AddComponent<LineRenderer>();
		pt.target = new GameObject("Platform");
		pt.EnterAction = action;
		pt.EnterEvents = new System.Collections.Generic.List<EventDelegate>();
		pt.ExitEvents = new System.Collections.Generic.List<EventDelegate>();
		// A linear MoveTo over 10 units in 2 s runs at 5 units per second, so five frames of 0.02
		// s move the platform about 0.5 before the pause.
		iTween.MoveTo(pt.target, iTween.Hash("position", new Vector3(10f, 0f, 0f), "time", 2f, "easeType", iTween.EaseType.linear));
		Engine.Run(5, 0.02f);
		iTween.Pause(pt.target);
		// With RenderPathLine and UseLineNodes, the line's second point is the second path node.
		Assert.Equal(new Vector3(10f, 0f, 30f), pt.PathLine.positions[1]);
		float x = pt.target.transform.position.x;
		player.transform.position = Vector3.zero;
		Engine.Run(10, 0.02f);
		// Resumed, ten frames (0.2 s) carry the platform about 1 unit, past the 0.5 threshold.
		// Stop and Delete must leave it still with no iTween left on it.
		Assert.Equal(moves, pt.target.transform.position.x > x + 0.5f);
		Assert.Equal(moves, pt.target.GetComponent<iTween>() != null);
	}

	[Theory]
	[InlineData("Player", true)]
	[InlineData("Enemy", false)]
	public void OrientToTargetTurnsStatueTowardAllowedEntrant(string tag, bool turns)
	{
		GameObject walker = Walker(new Vector3(0f, 0f, 10f));
		walker.tag = tag;
		OrientToTarget orient = Box("OrientZone", Vector3.zero, new Vector3(2f, 2f, 2f), true).AddComponent<OrientToTarget>();
		orient.BaseTarget = new GameObject("Statue").transform;
		orient.BaseTarget.position = new Vector3(5f, 0f, 0f);
		Engine.Step(0.02f);
		walker.transform.position = Vector3.zero;
		Engine.Run(70, 0.02f);
		// The statue at x 5, turned toward a walker at the origin, faces -x, which is
		// Vector3.left. An entrant tagged otherwise leaves it at its starting forward.
		Vector3 facing = turns ? Vector3.left : Vector3.forward;
		Assert.True(Vector3.Distance(facing, orient.BaseTarget.forward) < 0.01f, "facing " + orient.BaseTarget.forward);
	}

	[Fact]
	public void SmoothFollowersReachTargetAndControllerStopsWhenDisabled()
	{
		GameObject target = new GameObject("Target");
		target.transform.position = new Vector3(5f, 2f, 0f);
		// A yaw of 90 turns the target's forward to +x, so both rotating followers must end facing
		// Vector3.right.
		target.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		SmoothFollow3P follow = new GameObject("Follow").AddComponent<SmoothFollow3P>();
		follow.target = target.transform;
		SmoothFollowAnim3P anim = new GameObject("FollowAnim").AddComponent<SmoothFollowAnim3P>();
		anim.cameraForward = target.transform;
		anim.animatorTarget = target.AddComponent<Animator>();
		anim.offset = new Vector3(0f, 1f, 0f);
		GameObject ctrlGo = new GameObject("FollowCtrl");
		ctrlGo.AddComponent<CharacterController>();
		SmoothFollowController ctrl = ctrlGo.AddComponent<SmoothFollowController>();
		ctrl.target = target.transform;
		// The controller skips steps under 0.015, so it settles a little short of the target.
		Engine.Run(100, 0.02f);
		Assert.True(Vector3.Distance(target.transform.position, follow.transform.position) < 0.01f);
		// The animated follower keeps its offset of (0,1,0), so it settles at (5,3,0) above the
		// target's (5,2,0).
		Assert.True(Vector3.Distance(new Vector3(5f, 3f, 0f), anim.transform.position) < 0.01f);
		Assert.True(Vector3.Distance(target.transform.position, ctrlGo.transform.position) < 0.15f, "ctrl at " + ctrlGo.transform.position);
		Assert.True(Vector3.Distance(Vector3.right, follow.transform.forward) < 0.01f);
		Assert.True(Vector3.Distance(Vector3.right, anim.transform.forward) < 0.01f);
		ctrl.DisableComponent();
		target.transform.position = new Vector3(-5f, 2f, 0f);
		Engine.Run(50, 0.02f);
		// While disabled the controller must not follow the target to x -5, so after 50 frames it
		// still stands near x 5.
		Assert.True(ctrlGo.transform.position.x > 4.9f);
		ctrl.EnableComponent();
		Engine.Run(100, 0.02f);
		Assert.True(Vector3.Distance(target.transform.position, ctrlGo.transform.position) < 0.15f);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void LayerCullDistancesGoToOwnCameraOrMain(bool own)
	{
		Camera main = new GameObject("Main Camera").AddComponent<Camera>();
		main.gameObject.tag = "MainCamera";
		Camera other = new GameObject("Other").AddComponent<Camera>();
		CameraLayerCullDistances cull = other.gameObject.AddComponent<CameraLayerCullDistances>();
		cull.ApplyToCameraInTransform = own;
		// Layer 8 gets a cull distance of 50. It goes to this object's own camera or, with
		// ApplyToCameraInTransform off, to the main camera; spherical culling goes to the same
		// camera.
		cull.LayerDistances[8] = 50f;
		Engine.Step(0.02f);
		Assert.Equal(own ? 50f : 0f, other.layerCullDistances[8]);
		Assert.Equal(own ? 0f : 50f, main.layerCullDistances[8]);
		Assert.Equal(own, other.layerCullSpherical);
		Assert.Equal(!own, main.layerCullSpherical);
	}
}

using UnityEngine;
using Xunit;

public class CameraAndPuzzleTests : TestScene
{
	private static GameObject Box(string name, Vector3 pos, Vector3 size, bool trigger = false)
	{
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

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
		Engine.Run(2, 0.02f);
		RaycastHit hit;
		Assert.True(cam.transform.position.z > -0.7f, "camera at z " + cam.transform.position.z);
		Assert.False(Physics.Linecast(cam.TargetLookAt.position, cam.transform.position, out hit));
	}

	private static GameObject Walker(Vector3 pos)
	{
		GameObject p = new GameObject("Player");
		p.tag = "Player";
		p.transform.position = pos;
		p.AddComponent<CharacterController>();
		return p;
	}

	[Fact]
	public void CameraControlTriggerDisablesCameraThenRestoresAfterWait()
	{
		GameObject player;
		Camera3P cam = BuildCamera(out player);
		player.AddComponent<CharacterController>();
		player.transform.position = new Vector3(0f, 0f, 10f);
		GameObject trig = Box("CamTrigger", new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 2f), true);
		trig.AddComponent<CameraControlTrigger>().DeactivateControlTime = 1f;
		Engine.Step(0.02f);
		player.transform.position = Vector3.zero;
		Engine.Run(2, 0.02f);
		Assert.False(cam.EnableUpdate);
		Assert.False(cam.EnablePlayerInput);
		Assert.False(cam.PreventCameraOcclusion);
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
		tunnel.TunnelToogle = other.AddComponent<TunnelTrigger>();
		Engine.Step(0.02f);
		player.transform.position = Vector3.zero;
		Engine.Run(2, 0.02f);
		Assert.True(exit.GetComponent<Collider>().enabled);
		Assert.False(entrance.GetComponent<Collider>().enabled);
		Assert.False(other.GetComponent<Collider>().enabled);
		tunnel.RestartTunnel();
		Assert.False(exit.GetComponent<Collider>().enabled);
		Assert.True(entrance.GetComponent<Collider>().enabled);
	}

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
		puzzle.DeactivateList = new[] { puzzle.Antorcha1, puzzle.Antorcha2 };
		puzzle.ActivateList[0].SetActive(false);
		if (allOut)
			puzzle.Antorcha3.SetActive(false);
		if (executed)
			go.SendMessage("ExecuteSystem");
		Engine.Run(2, 0.02f);
		Assert.Equal(executed, puzzle.ActivateList[0].activeSelf);
		Assert.Equal(activatorStays, puzzle.Activator.activeSelf);
		Assert.Equal(!activatorStays, puzzle.ToActivate.activeSelf);
	}

	[Theory]
	[InlineData(100f, -45f, 85f, 85f)]
	[InlineData(-50f, -45f, 85f, -45f)]
	[InlineData(720f, -45f, 85f, 2f)]
	public void ClampAngleClampsWithinLimits(float angle, float min, float max, float expected)
	{
		Assert.Equal(expected, MathHelper.ClampAngle(angle, min, max), 3);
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
		Engine.Run(25, 0.04f);
		float x = pt.target.transform.position.x;
		Assert.True(x > 0f && x < 10f, "x " + x);
		player.transform.position = new Vector3(0f, 0f, 10f);
		Engine.Run(2, 0.04f);
		x = pt.target.transform.position.x;
		Engine.Run(10, 0.04f);
		Assert.Equal(x, pt.target.transform.position.x, 4);
		Assert.NotNull(pt.target.GetComponent<iTween>());
	}

	[Fact]
	public void DeactivateControlRestoresSavedSettingsAfterItsTime()
	{
		GameObject player;
		Camera3P cam = BuildCamera(out player);
		Engine.Step(0.02f);
		cam.DeactivateControl(0.5f, true);
		Engine.Run(5, 0.02f);
		Assert.False(cam.EnableUpdate);
		Assert.False(cam.PreventCameraOcclusion);
		Engine.Run(30, 0.02f);
		Assert.True(cam.EnableUpdate);
		Assert.True(cam.EnablePlayerInput);
		Assert.True(cam.PreventCameraOcclusion);
	}
}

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
}

using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerControlTests : TestScene
{
	private const float Dt = 0.02f;

	private static void Run(float seconds)
	{
		for (float t = 0f; t < seconds; t += Dt) Engine.Step(Dt);
	}

	/// <summary>The example level as its start builds it; returns the player.</summary>
	private static TomasController Level()
	{
		Application.productName = Scenes.Product;
		Application.companyName = Scenes.Company;
		Scenes.Level();
		Run(0.2f);
		return GameObject.FindWithTag("Player").GetComponent<TomasController>();
	}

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
}

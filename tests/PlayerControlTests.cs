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
		Input.SetButton(button, true);
		Engine.Step(Dt);
		Input.SetButton(button, false);
	}

	private static bool InState(IPlayerController p, string name)
	{
		return p.Anim.GetCurrentAnimatorStateInfo(0).IsName(name);
	}

	[Fact]
	public void SprintRaisesSprintUntilSprintMaxTime()
	{
		TomasController tomas = Level();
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
		Assert.False(tomas.Anim.GetBool("ForwardJump"));
		Run(1.5f);

		Vector3 p = tomas.transform.position;
		GameObject wall = Trigger<JumpTrigger>("ClimbZone", p + Vector3.forward * 3f, new Vector3(2f, 4f, 2f));
		JumpTrigger jt = wall.GetComponent<JumpTrigger>();
		jt.JumpName = "IdleToClimb";
		Transform near = new GameObject("near").transform, far = new GameObject("far").transform;
		near.position = p + Vector3.forward * 3f;
		far.position = p + Vector3.forward * 9f;
		jt.ValidClimbPoints = new[] { far, near };
		tomas.transform.position = p + Vector3.forward * 3f;
		Run(0.1f);
		Assert.Equal("IdleToClimb", tomas.JumpOverride);
		Press("Jump");
		Assert.True(tomas.Anim.GetBool("IdleToClimb"));
		Assert.Same(near, tomas.ClimbTarget);
		tomas.transform.position = p;
		Run(0.1f);
		Assert.Equal(string.Empty, tomas.JumpOverride);
	}

	[Fact]
	public void SlideShrinksTheColliderFromTheCurveAndStandingRestoresIt()
	{
		TomasController tomas = Level();
		CharacterController cc = tomas.GetComponent<CharacterController>();
		Press("Slide");
		Run(0.3f);
		Assert.True(InState(tomas, "Slide System.Slide"));
		Assert.Equal(0.6f, cc.height, 3);
		Assert.Equal(0.3f, cc.center.y, 3);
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
		tomas.ResetAllCharacterActions();
		Input.SetAxis("Vertical", 0f);
		Engine.Step(Dt);
		Assert.True(InState(tomas, "Base Layer.Idle_01"));

		tomas.playerChar.ApplyDamage(1000f);
		Input.SetAxis("Vertical", 1f);
		Run(0.5f);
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
		Assert.Same(platform.transform, tomas.transform.parent);
		tomas.transform.position = p;
		Run(0.1f);
		Assert.Null(tomas.CurrentPlatform);
		Assert.Null(tomas.transform.parent);
	}
}

/*
 * Tests for enemy AI that build characters, trigger volumes and animators, then drive the frame
 * loop with Engine.Step and Engine.Run from TestScene, moving targets or a player-tagged walker in
 * and out of trigger boxes. Each test then checks target choice, which action runs, animator
 * parameters and how often action events fire. The static helpers Body, Act, BoolVar, Controller,
 * Walker and Zone, along with the instance helper Enemy, build the fixtures. Each test makes its
 * own objects, and positions are chosen relative to box sizes so that a body is clearly inside or
 * outside a trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Enemy AI: logic, actions, events, conditions, trackers and animator triggers, as the frame loop runs them.
/// </summary>
public class EnemyAITests : TestScene
{
	/// <summary>
	/// Test component whose Hit method is bound by name through EventDelegate; Hits counts the
	/// calls, so tests can compare how many times an action event fired.
	/// </summary>
	public class Counter : MonoBehaviour
	{
		public int Hits;
		public void Hit()
		{
			Hits++;
		}
	}

	/// <summary>
	/// Controller with Idle at states[0] and Attack at states[1]; the reset tests add an
	/// Attack-to-Idle transition through states[1].
	/// </summary>
	private static RuntimeAnimatorController Controller()
	{
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		c.AddState("Base Layer.Idle", 0);
		c.AddState("Base Layer.Attack", 0);
		return c;
	}

	/// <summary>
	/// Every condition array starts empty and non-null; tests assign real conditions afterwards
	/// where needed.
	/// </summary>
	private static CharacterAction Act(string state, ForceMode mode, params MecanimTransition[] trs)
	{
		return new CharacterAction { StateName = state, ForceMethod = mode, MecanimTransitions = trs, Conditions = new ICondition[0], FinishConditions = new ICondition[0], ConditionsToReset = new ICondition[0] };
	}

	private static MecanimTransition BoolVar(string name, bool enter)
	{
		// The exit value is the negation of the enter value, so BoolVar(name, true) should set the
		// variable true while the action runs and false once it finishes, as the first test
		// asserts.
		return new MecanimTransition { VariableName = name, EnterParameter = new MecanimParameter { BoolValue = enter }, ExitParameter = new MecanimParameter { BoolValue = !enter } };
	}

	/// <summary>
	/// Any ICharacter body gets a CharacterController as its collider at (x, 0, z) and full hit
	/// points of 100, so trigger boxes in these tests can detect it.
	/// </summary>
	private static T Body<T>(string name, float x, float z) where T : ICharacter
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, 0f, z);
		CharacterController cc = go.AddComponent<CharacterController>();
		cc.radius = 0.3f;
		cc.height = 1.2f;
		T c = go.AddComponent<T>();
		c.MaxHitPoints = c.CurrentHitPoints = 100f;
		return c;
	}

	/// <summary>An enemy with its logic, animator, one group and a close tracker of the given size.</summary>
	private CharacterLogicGeneral Enemy(CharacterAction action, params ICondition[] groupConds)
	{
		CharacterAI ai = Body<CharacterAI>("Enemy", 0f, 0f);
		CharacterLogicGeneral logic = ai.gameObject.AddComponent<CharacterLogicGeneral>();
		logic.Character = ai;
		logic.Animator = ai.gameObject.AddComponent<Animator>();
		logic.Animator.runtimeAnimatorController = Controller();
		// Character and logic reference each other, and the logic also holds the animator it
		// drives.
		ai.CharacterLogic = logic;
		GameObject tr = new GameObject("Tracker");
		// With worldPositionStays false, the tracker sits at the enemy's origin, so the 6-unit box
		// spans ±3 around the enemy: a body at x = 1 is inside, one at x = 20 is not.
		tr.transform.SetParent(ai.transform, false);
		BoxCollider box = tr.AddComponent<BoxCollider>();
		box.size = new Vector3(6f, 6f, 6f);
		box.isTrigger = true;
		logic.CloseCharacterTracker = tr.AddComponent<CharacterTracker>();
		logic.ActionGroups = new ActionGroup[] { new ActionGroup { Name = "G", Actions = new CharacterAction[] { action }, GroupConditions = groupConds } };
		return logic;
	}

	[Fact]
	public void LogicChoosesTargetFromTrackerAndRunsAndFinishesAction()
	{
		CharacterAction attack = Act("Attack", ForceMode.Play, BoolVar("Attacking", true));
		CharacterLogicGeneral logic = Enemy(attack);
		TargetPresent present = logic.gameObject.AddComponent<TargetPresent>();
		present.Character = logic.Character;
		TargetAbsent absent = logic.gameObject.AddComponent<TargetAbsent>();
		absent.Character = logic.Character;
		attack.Conditions = new ICondition[] { present };
		attack.FinishConditions = new ICondition[] { absent };
		CharacterAI target = Body<CharacterAI>("Target", 20f, 0f);
		// The target at x = 20 is far outside the ±3 tracker box, so after two frames the enemy
		// should have no target and the action's bool should stay false.
		Engine.Step();
		Engine.Step();
		Assert.Null(logic.Character.Target);
		Assert.False(logic.Animator.GetBool("Attacking"));

		// At x = 1 the target is inside the box; the test then gives two frames before expecting
		// the target, the running Attack state and CurrentAction.
		target.transform.position = new Vector3(1f, 0f, 0f);
		Engine.Step();
		Engine.Step();
		Assert.Equal(target.transform, logic.Character.Target);
		Assert.True(attack.executed);
		Assert.True(logic.Animator.GetBool("Attacking"));
		Assert.True(logic.Animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Attack"));
		Assert.Same(attack, logic.CurrentAction);

		// Moving the target back out satisfies TargetAbsent, which is expected to finish the
		// action and restore the bool to its exit value.
		target.transform.position = new Vector3(20f, 0f, 0f);
		Engine.Step();
		Engine.Step();
		Assert.Null(logic.Character.Target);
		Assert.False(attack.executed);
		Assert.False(logic.Animator.GetBool("Attacking"));
	}

	[Theory]
	[InlineData(ExecutionMode.AtTime, 1)]
	[InlineData(ExecutionMode.ContinuouslyAfterTime, 4)]
	[InlineData(ExecutionMode.ContinuouslyBeforeTime, 6)]
	[InlineData(ExecutionMode.InsideRange, 3)]
	[InlineData(ExecutionMode.OutsideRange, 7)]
	public void ActionEventFiresAgainstStateProgressInEachMode(ExecutionMode mode, int hits)
	{
		CharacterAction attack = Act("Attack", ForceMode.Play);
		CharacterLogicGeneral logic = Enemy(attack);
		Counter counter = logic.gameObject.AddComponent<Counter>();
		// Progress is sampled at 0.0, 0.1 … 0.9. AtTime 0.55 fires once although no sample equals
		// 0.55; after 0.55 gives 0.6 to 0.9, which is 4 hits; before it gives 0.0 to 0.5, which is
		// 6. The range 0.35 to 0.65 holds only 0.4, 0.5 and 0.6, which is 3, and outside it the
		// remaining 7 samples count.
		attack.ActionEvents.Add(new ActionEvent { Event = new EventDelegate(counter, "Hit"), ResetConditions = new ICondition[0], ExecTimeRange = new EventTimeRange { ExecuteMode = mode, ExactValue = 0.55f, MinValue = 0.35f, MaxValue = 0.65f } });
		// Action plays at time 0 in the first frame's LateUpdate; then 0.1 per frame up to 0.9.
		Engine.Run(10, 0.1f);
		Assert.Equal(hits, counter.Hits);
	}

	[Fact]
	public void TrackerAddsLeavingAndDestroyedCharactersOut()
	{
		GameObject tr = new GameObject("Tracker");
		BoxCollider box = tr.AddComponent<BoxCollider>();
		// A 4-unit box at the origin spans ±2, so A at (10, 0, 0) and B at (10, 0, 5) start
		// outside it.
		box.size = new Vector3(4f, 4f, 4f);
		box.isTrigger = true;
		CharacterTracker tracker = tr.AddComponent<CharacterTracker>();
		CharacterAI a = Body<CharacterAI>("A", 10f, 0f);
		CharacterAI b = Body<CharacterAI>("B", 10f, 5f);
		Engine.Step();
		Assert.Empty(tracker.Characters);
		a.transform.position = Vector3.zero;
		b.transform.position = new Vector3(0.5f, 0f, 0f);
		Engine.Step();
		Engine.Step();
		// Assert.Equal on sequences checks order, so A is expected before B in the list.
		Assert.Equal(new[] { a.transform, b.transform }, tracker.Characters);
		a.transform.position = new Vector3(10f, 0f, 0f);
		Engine.Step();
		Assert.Equal(new[] { b.transform }, tracker.Characters);
		// After the destroy, two frames are stepped before the tracker is expected to have dropped
		// B.
		Object.Destroy(b.gameObject);
		Engine.Step();
		Engine.Step();
		Assert.Empty(tracker.Characters);
	}

	private static GameObject Walker(float x)
	{
		GameObject p = new GameObject("Tomas");
		// The walker has no character component, only the Player tag, a collider and its own
		// animator, whose parameters the trigger tests read.
		p.tag = "Player";
		p.transform.position = new Vector3(x, 0f, 0f);
		CharacterController cc = p.AddComponent<CharacterController>();
		cc.radius = 0.3f;
		cc.height = 1.2f;
		p.AddComponent<Animator>().runtimeAnimatorController = Controller();
		return p;
	}

	private static T Zone<T>() where T : Component
	{
		GameObject z = new GameObject("Zone");
		BoxCollider box = z.AddComponent<BoxCollider>();
		// A 2-unit trigger spans ±1 around the zone, so a walker at x = 10 is outside and one at
		// the origin is inside.
		box.size = new Vector3(2f, 2f, 2f);
		box.isTrigger = true;
		return z.AddComponent<T>();
	}

	[Fact]
	public void MecanimTriggerRunsActionOnEnterAndFinishesOnItsTimer()
	{
		MecanimTrigger trig = Zone<MecanimTrigger>();
		trig.Action = Act("Attack", ForceMode.Play, BoolVar("Hit", true));
		TimeCondition timer = trig.gameObject.AddComponent<TimeCondition>();
		timer.WaitTime = 0.3f;
		// The timer starts disabled; the test expects it disabled again and back at zero after the
		// action finishes.
		timer.TimerEnabled = false;
		trig.Action.FinishConditions = new ICondition[] { timer };
		GameObject p = Walker(10f);
		Animator anim = p.GetComponent<Animator>();
		Engine.Step(0.1f);
		p.transform.position = Vector3.zero;
		Engine.Step(0.1f);
		Assert.True(trig.Action.Running);
		Assert.True(anim.GetBool("Hit"));
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Attack"));
		// Five more frames of 0.1 give 0.5 s, past the 0.3 s wait, so the timer should have
		// finished the action and reverted Hit.
		Engine.Run(5, 0.1f);
		Assert.False(trig.Action.Running);
		Assert.False(anim.GetBool("Hit"));
		Assert.False(timer.TimerEnabled);
		Assert.Equal(0f, timer.CurrentTime);
	}

	[Fact]
	public void AnimatorTriggersSetVariablesOnEnterAndExit()
	{
		AnimatorTrigger plain = Zone<AnimatorTrigger>();
		plain.BoolVariable = "Open";
		plain.IntVariable = "Door";
		plain.IntValueEnter = 2;
		plain.IntValueExit = 5;
		AnimatorTriggerExtended ext = Zone<AnimatorTriggerExtended>();
		// The extended trigger sits 10 units along z, so walker positions at the origin, at x = 10
		// and at z = 10 each touch only one zone or none.
		ext.transform.position = new Vector3(0f, 0f, 10f);
		ext.FloatVariable = "Speed";
		ext.FloatValueEnter = 3f;
		ext.FloatValueExit = 1f;
		ext.ApplyExitVarsAfterEnterTime = true;
		ext.ApplyExitVarsByTimeOnly = true;
		ext.EnterTime = 0.3f;
		GameObject p = Walker(10f);
		Animator anim = p.GetComponent<Animator>();
		Engine.Step(0.1f);
		p.transform.position = Vector3.zero;
		Engine.Step(0.1f);
		Assert.True(anim.GetBool("Open"));
		Assert.Equal(2, anim.GetInteger("Door"));
		// At (10, 0, 0) the walker has left the plain zone and is still outside the extended one,
		// so only the plain trigger's exit values should apply.
		p.transform.position = new Vector3(10f, 0f, 0f);
		Engine.Step(0.1f);
		Assert.False(anim.GetBool("Open"));
		Assert.Equal(5, anim.GetInteger("Door"));
		p.transform.position = new Vector3(0f, 0f, 10f);
		Engine.Step(0.1f);
		Assert.Equal(3f, anim.GetFloat("Speed"));
		// With both time flags set and EnterTime 0.3, four more frames while the walker stays
		// inside are expected to apply the exit float.
		Engine.Run(4, 0.1f);
		Assert.Equal(1f, anim.GetFloat("Speed"));
	}

	[Fact]
	public void NavLogicWalksToMovingTargetAndStops()
	{
		GameObject mgr = new GameObject("Managers");
		GameObject player = new GameObject("Player");
		// UpdateDestinationToPlayer later reads the player transform through this manager.
		mgr.AddComponent<PlayerManager>().Player = player.transform;
		CharacterAction chase = Act("Idle", ForceMode.None);
		chase.IsMecanimAction = false;
		CharacterAI ai = Body<CharacterAI>("Enemy", 0f, 0f);
		NavMeshAgent agent = ai.gameObject.AddComponent<NavMeshAgent>();
		NavCharacterLogic logic = ai.gameObject.AddComponent<NavCharacterLogic>();
		logic.Character = ai;
		logic.Animator = ai.gameObject.AddComponent<Animator>();
		logic.Animator.runtimeAnimatorController = Controller();
		ai.CharacterLogic = logic;
		logic.ActionGroups = new ActionGroup[] { new ActionGroup { Actions = new CharacterAction[] { chase }, GroupConditions = new ICondition[0] } };
		// The ContinuouslyBeforeTime event with ExactValue 2 and ConditionsRequired is what
		// repeatedly sends the agent toward the current target while TargetPresent holds.
		chase.ActionEvents.Add(new ActionEvent { Event = new EventDelegate(logic, "UpdateDestinationToTarget"), ResetConditions = new ICondition[0], ExecTimeRange = new EventTimeRange { ExecuteMode = ExecutionMode.ContinuouslyBeforeTime, ExactValue = 2f }, ConditionsRequired = true });
		TargetPresent present = ai.gameObject.AddComponent<TargetPresent>();
		present.Character = ai;
		chase.Conditions = new ICondition[] { present };
		NavAgentHasPath hasPath = ai.gameObject.AddComponent<NavAgentHasPath>();
		hasPath.NavAgent = agent;
		GameObject range = new GameObject("Range");
		range.transform.SetParent(ai.transform, false);
		BoxCollider box = range.AddComponent<BoxCollider>();
		// The 40-unit range spans ±20, so the target at (0, 0, 10) and later at (10, 0, 0) stays
		// in range, but at x = 100 it is dropped and Target becomes null.
		box.size = new Vector3(40f, 40f, 40f);
		box.isTrigger = true;
		logic.RangeCharacterTracker = range.AddComponent<CharacterTracker>();
		Transform target = Body<CharacterAI>("Target", 0f, 10f).transform;
		Engine.Step();
		Engine.Step();
		Assert.Equal(target.position, agent.destination);
		Assert.True(hasPath.CheckCondition());
		target.position = new Vector3(10f, 0f, 0f);
		Engine.Step();
		Assert.Equal(target.position, agent.destination);
		target.position = new Vector3(100f, 0f, 0f);
		Engine.Step();
		Assert.Null(ai.Target);
		// After StopMotion the enemy should not move over five frames, and the agent should report
		// no path.
		logic.StopMotion();
		Vector3 at = ai.transform.position;
		Engine.Run(5, 0.1f);
		Assert.Equal(at, ai.transform.position);
		Assert.False(hasPath.CheckCondition());
		player.transform.position = new Vector3(-5f, 0f, 0f);
		logic.UpdateDestinationToPlayer();
		Assert.Equal(player.transform.position, agent.destination);
	}

	[Theory]
	[InlineData(CompareMethod.Greater, 5f, true)]
	[InlineData(CompareMethod.Less, 5f, false)]
	[InlineData(CompareMethod.Equal, 8f, true)]
	public void DistanceAndParameterConditionsCompare(CompareMethod method, float value, bool expected)
	{
		CharacterAI ai = Body<CharacterAI>("Enemy", 0f, 0f);
		TargetDistance dist = ai.gameObject.AddComponent<TargetDistance>();
		dist.Character = ai;
		// The target is placed 8 units away, so Greater 5 and Equal 8 should hold and Less 5
		// should not; before any target is set, every method is expected to fail.
		dist.Distance = value;
		dist.Method = method;
		Assert.False(dist.CheckCondition());
		ai.Target = Body<CharacterAI>("Target", 8f, 0f).transform;
		Animator anim = ai.gameObject.AddComponent<Animator>();
		anim.runtimeAnimatorController = Controller();
		anim.SetFloat("F", 8f);
		anim.SetInteger("I", 8);
		anim.SetBool("B", true);
		MecanimParameterCheck b = ai.gameObject.AddComponent<MecanimParameterCheck>();
		b.Animator = anim;
		b.VariableName = "B";
		b.Method = method;
		b.Parameter = new MecanimParameter { ParameterType = ParameterType.Bool, BoolValue = true };
		MecanimParameterCheck f = ai.gameObject.AddComponent<MecanimParameterCheck>();
		f.Animator = anim;
		f.VariableName = "F";
		f.Method = method;
		// Stored values are 16 minus value against the animator's 8: for Greater with 5, the
		// stored value is 11 and the expected result is true, matching 8 against 5 for distance;
		// Equal with 8 gives 8 against 8.
		f.Parameter = new MecanimParameter { ParameterType = ParameterType.Float, FloatValue = 16f - value };
		MecanimParameterCheck i = ai.gameObject.AddComponent<MecanimParameterCheck>();
		i.Animator = anim;
		i.VariableName = "I";
		i.Method = method;
		i.Parameter = new MecanimParameter { ParameterType = ParameterType.Integer, IntegerValue = 16 - (int)value };
		Engine.Step();
		Assert.Equal(expected, dist.CheckCondition());
		Assert.Equal(expected, f.CheckCondition());
		Assert.Equal(expected, i.CheckCondition());
		// Both sides of the bool check are true, and it is expected to pass whichever method is
		// set.
		Assert.True(b.CheckCondition());
	}

	[Fact]
	public void FinishedActionResetsItsEventsForTheNextRun()
	{
		CharacterAction attack = Act("Attack", ForceMode.Play);
		CharacterLogicGeneral logic = Enemy(attack);
		TargetPresent present = logic.gameObject.AddComponent<TargetPresent>();
		present.Character = logic.Character;
		TargetAbsent absent = logic.gameObject.AddComponent<TargetAbsent>();
		absent.Character = logic.Character;
		attack.Conditions = new ICondition[] { present };
		attack.FinishConditions = new ICondition[] { absent };
		Counter counter = logic.gameObject.AddComponent<Counter>();
		// AtTime 0 fires once at the start of each run, so the count should equal the run number
		// only if each finish resets the event.
		attack.ActionEvents.Add(new ActionEvent { Event = new EventDelegate(counter, "Hit"), ResetConditions = new ICondition[0], ExecTimeRange = new EventTimeRange { ExecuteMode = ExecutionMode.AtTime, ExactValue = 0f } });
		CharacterAI target = Body<CharacterAI>("Target", 20f, 0f);
		// The first step with the target at x = 20 starts both runs from a state with no target.
		Engine.Step();
		for (int run = 1; run <= 2; run++)
		{
			target.transform.position = new Vector3(1f, 0f, 0f);
			Engine.Run(3, 0.1f);
			Assert.Equal(run, counter.Hits);
			target.transform.position = new Vector3(20f, 0f, 0f);
			Engine.Run(2, 0.1f);
			Assert.False(attack.executed);
			Assert.True(attack.eventsReseted);
		}
	}

	[Theory]
	[InlineData(ValueRangeCompareMethod.ValueInsideRange, 30f, true)]
	[InlineData(ValueRangeCompareMethod.ValueOutsideRange, 30f, false)]
	[InlineData(ValueRangeCompareMethod.ValueOutsideRange, 90f, true)]
	[InlineData(ValueRangeCompareMethod.ExactValue, 45f, true)]
	public void TargetAngleAndSentryPostFollowTheTransforms(ValueRangeCompareMethod method, float turn, bool expected)
	{
		CharacterAI ai = Body<CharacterAI>("Enemy", 0f, 0f);
		TargetAngle angle = ai.gameObject.AddComponent<TargetAngle>();
		angle.AngleRanges = new ValueRange[] { new ValueRange { CompareMethod = method, MinValue = 0f, MaxValue = 45f } };
		angle.Target = Body<CharacterAI>("Target", 2f, 0f).transform;
		angle.UpdateTransform(ai.transform);
		SentryPostPresent post = ai.gameObject.AddComponent<SentryPostPresent>();
		post.Character = ai;
		Engine.Step();
		// Without a SentryPost the condition fails; any assigned transform makes it pass.
		Assert.False(post.CheckCondition());
		ai.SentryPost = angle.Target;
		Assert.True(post.CheckCondition());
		ai.transform.rotation = Quaternion.Euler(0f, turn, 0f);
		Assert.Equal(expected, angle.CheckCondition());
		angle.InvertResult = true;
		Assert.Equal(!expected, angle.CheckCondition());
		angle.InvertResult = false;
		// With no transform to measure from, the angle check is expected to fail, and InvertResult
		// has been switched off first so that false is the raw result.
		angle.UpdateTransform(null);
		Assert.False(angle.CheckCondition());
	}

	[Theory]
	[InlineData(CompareMethod.Greater, true)]
	[InlineData(CompareMethod.Less, false)]
	[InlineData(CompareMethod.Equal, false)]
	public void AnimatorStateProgressComparesNormalizedTime(CompareMethod method, bool expected)
	{
		CharacterLogicGeneral logic = Enemy(Act("Attack", ForceMode.Play));
		AnimatorStateProgress prog = logic.gameObject.AddComponent<AnimatorStateProgress>();
		prog.Animator = logic.Animator;
		prog.StateName = "Attack";
		prog.AnimProgress = 0.45f;
		prog.Method = method;
		Engine.Step(0.1f);
		// Six frames of 0.1 carry Attack past the 0.45 threshold, which is why only Greater is
		// expected to hold.
		Engine.Run(5, 0.1f);
		Assert.Equal(expected, prog.CheckCondition());
		prog.InvertResult = true;
		Assert.Equal(!expected, prog.CheckCondition());
		prog.InvertResult = false;
		// Idle at 0.9 would satisfy Greater on time alone, so a false result here shows that the
		// check also requires the named state to be playing.
		logic.Animator.Play(Animator.StringToHash("Base Layer.Idle"), 0, 0.9f);
		Assert.False(prog.CheckCondition());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void GroupsRunWhenTheirConditionsPassOrAnExclusiveOnePasses(bool exclusive)
	{
		CharacterAction first = Act("Idle", ForceMode.None);
		first.IsMecanimAction = false;
		CharacterLogicGeneral logic = Enemy(first);
		// With no target, this check fails; the inverted copy of the same condition passes.
		TargetPresent fails = logic.gameObject.AddComponent<TargetPresent>();
		fails.Character = logic.Character;
		TargetPresent passes = logic.gameObject.AddComponent<TargetPresent>();
		passes.Character = logic.Character;
		passes.InvertResult = true;
		passes.IsExclusive = exclusive;
		logic.ActionGroups[0].GroupConditions = new ICondition[] { fails, passes };
		CharacterAction second = Act("Idle", ForceMode.None);
		second.IsMecanimAction = false;
		// The second group has no conditions, and in both cases it is expected to run and end up
		// as CurrentAction, while the first group is expected to run only when its passing
		// condition is exclusive.
		logic.ActionGroups = new ActionGroup[] { logic.ActionGroups[0], new ActionGroup { Actions = new CharacterAction[] { second }, GroupConditions = new ICondition[0] } };
		Engine.Step();
		Engine.Step();
		Assert.Equal(exclusive, first.executed);
		Assert.True(second.executed);
		Assert.Same(second, logic.CurrentAction);
	}

	[Fact]
	public void DebugStatesLogsActionBlendingIn()
	{
		CharacterAction attack = Act("Attack", ForceMode.CrossFade);
		CharacterLogicGeneral logic = Enemy(attack);
		List<string> logs = CaptureLog();
		// A 0.05 s step leaves the cross-fade still blending in when DebugStates logs it.
		Engine.Step(0.05f);
		logic.DebugStates(attack);
		Assert.True(attack.IsInTransitionIn());
		Assert.Contains(logs, l => l.StartsWith("InTransition: Attack"));
	}

	[Fact]
	public void TimeConditionPassesAfterWaitAndRestarts()
	{
		TimeCondition timer = new GameObject("Timer").AddComponent<TimeCondition>();
		timer.WaitTime = 0.25f;
		timer.WaitToRestart = 0.25f;
		// With WaitTime 0.25, the check fails at 0.2 s and passes at 0.4 s; at 0.7 s it fails
		// again, consistent with a restart after a further 0.25 s wait.
		Engine.Run(2, 0.1f);
		Assert.False(timer.CheckCondition());
		Engine.Run(2, 0.1f);
		Assert.True(timer.CheckCondition());
		Engine.Run(3, 0.1f);
		Assert.False(timer.CheckCondition());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void MecanimTriggerResetsEventsAfterBlendOutOrRestartsWhileStaying(bool stay)
	{
		new GameObject("Managers").AddComponent<PlayerManager>();
		MecanimTrigger trig = Zone<MecanimTrigger>();
		trig.TryExecuteWhileStay = stay;
		trig.Action = Act("Attack", ForceMode.Play, BoolVar("Hit", true));
		Counter counter = trig.gameObject.AddComponent<Counter>();
		trig.Action.ActionEvents.Add(new ActionEvent { Event = new EventDelegate(counter, "Hit"), ResetConditions = new ICondition[0], ExecTimeRange = new EventTimeRange { ExecuteMode = ExecutionMode.AtTime, ExactValue = 0f } });
		GameObject p = Walker(10f);
		Animator anim = p.GetComponent<Animator>();
		// Attack leaves for Idle at normalized time 0.5 with a 0.5 blend, so the finish at
		// progress 0.55 falls during that blend.
		anim.runtimeAnimatorController.states[1].transitions.Add(new AnimatorTransition("Base Layer.Idle") { exitTime = 0.5f, duration = 0.5f });
		AnimatorStateProgress prog = trig.gameObject.AddComponent<AnimatorStateProgress>();
		prog.Animator = anim;
		prog.StateName = "Attack";
		prog.AnimProgress = 0.55f;
		trig.Action.FinishConditions = new ICondition[] { prog };
		Engine.Step(0.1f);
		p.transform.position = Vector3.zero;
		Engine.Run(7, 0.1f);
		Assert.False(trig.Action.Running);
		// Seven frames in, the action has finished but its events are not yet reset, because the
		// reset waits for the blend out.
		Assert.False(trig.Action.eventsReseted);
		Engine.Run(3, 0.1f);
		// When staying triggers a restart, the event fires a second time and the action runs
		// again; otherwise the pending reset completes instead.
		Assert.Equal(stay ? 2 : 1, counter.Hits);
		Assert.Equal(stay, trig.Action.Running);
		Assert.Equal(!stay, trig.Action.eventsReseted);
		p.transform.position = new Vector3(10f, 0f, 0f);
		// Leaving the zone is expected to end the action, revert Hit and leave its events reset.
		Engine.Run(4, 0.1f);
		Assert.False(trig.Action.Running);
		Assert.False(anim.GetBool("Hit"));
		Assert.True(trig.Action.eventsReseted);
	}

	[Fact]
	public void ExecuteStopsTheResetLeftPendingByFinish()
	{
		new GameObject("Managers").AddComponent<PlayerManager>();
		CharacterAction act = Act("Attack", ForceMode.Play);
		act.Animator = new GameObject("Enemy").AddComponent<Animator>();
		act.Animator.runtimeAnimatorController = Controller();
		act.Animator.runtimeAnimatorController.states[1].transitions.Add(new AnimatorTransition("Base Layer.Idle") { exitTime = 0.5f, duration = 0.5f });
		act.Start();
		act.Execute();
		Engine.Run(7, 0.1f);
		act.Finish();
		// Finish leaves a reset pending during the blend out; calling Execute immediately
		// afterwards should cancel it for the new run.
		act.Execute();
		// The new run's state plays out; only its own Finish may reset its events.
		Engine.Run(12, 0.1f);
		Assert.False(act.eventsReseted);
	}
}

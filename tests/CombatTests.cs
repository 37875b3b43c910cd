/*
 * Tests combat, damage, healing, traps and enemy logic by building level-like scenes in code and
 * moving the player in and out of trigger boxes, one frame per move. Make creates root objects
 * inactive and records them, so every component and reference is in place before ActivateAll wakes
 * them together and runs a frame. Scene wires the managers, sets the level field whose Effects
 * transform counts spawned effects, and returns the player, whose hit points the tests read.
 * Leaving a trigger by moving to x 50 and coming back gives a fresh entry, which is how the tests
 * tell hits once per entry from repeated hits.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Combat, damage, healing and enemies, through the scripts as the frame loop runs them.
/// </summary>
public class CombatTests : TestScene
{
	/// <summary>
	/// Root objects made inactive by Make, waiting for ActivateAll. It is emptied after each
	/// activation.
	/// </summary>
	private readonly List<GameObject> roots = new List<GameObject>();
	/// <summary>
	/// Set by Scene; tests count spawned effects as children of level.Effects.
	/// </summary>
	private LevelManagerGeneral level;

	private GameObject Make(string name, float x, float y, float z, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		// Root objects start inactive so nothing wakes before the test has finished adding and
		// wiring components. Children stay active and wake along with their root.
		if (parent == null)
		{
			go.SetActive(false);
			roots.Add(go);
		}
		else go.transform.SetParent(parent.transform, false);
		// For a child this position is relative to the parent. The Fist at local z 1 under the
		// enemy at z 5 ends at world z 6.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	private void ActivateAll()
	{
		// Objects are activated in the order Make created them; the list is cleared, and one frame
		// follows so start-up code has run when the test continues.
		foreach (GameObject go in roots) go.SetActive(true);
		roots.Clear();
		Engine.Step();
	}

	private static BoxCollider Box(GameObject go, float size, bool trigger)
	{
		BoxCollider b = go.AddComponent<BoxCollider>();
		// A cube of side size centred on the object, so a 2-unit trigger at the origin spans -1..1
		// on each axis.
		b.size = new Vector3(size, size, size);
		b.isTrigger = trigger;
		return b;
	}

	private static T Body<T>(GameObject go, float hp) where T : ICharacter
	{
		CharacterController cc = go.AddComponent<CharacterController>();
		cc.radius = 0.3f;
		cc.height = 1.2f;
		T c = go.AddComponent<T>();
		// The character starts at full health: max and current both hp. It also gets an empty
		// attribute list.
		c.MaxHitPoints = c.CurrentHitPoints = hp;
		c.AttrituteList = new Attribute[0];
		return c;
	}

	/// <summary>
	/// Managers as the level scene holds them (factory, level manager with Effects, combat system,
	/// player manager) and the player far from everything at x = 50.
	/// </summary>
	private PlayerCharacter Scene()
	{
		GameObject mgr = Make("Managers", 0f, 0f, 0f);
		AddManagers(mgr);
		ManagerFactoryGeneral factory = mgr.GetComponent<ManagerFactoryGeneral>();
		factory.LevelManager = level = mgr.AddComponent<LevelManagerGeneral>();
		level.CheckPoints = new Transform[0];
		// Effects is the parent the tests read childCount from to see effects appear and expire.
		level.Effects = Make("Effects", 0f, 0f, 0f).transform;
		factory.CombatSystem = mgr.AddComponent<CombatSystemGeneral>();
		GameObject player = Make("Tomas", 50f, 0f, 0f);
		player.tag = "Player";
		mgr.AddComponent<PlayerManager>().Player = player.transform;
		return Body<PlayerCharacter>(player, 100f);
	}

	private static void MoveTo(Component c, float x, float y, float z)
	{
		// One frame follows each teleport, so enter and exit handling for the new position has run
		// before the next assertion.
		c.transform.position = new Vector3(x, y, z);
		Engine.Step();
	}

	private static AudioSource Audio(GameObject go)
	{
		AudioSource a = go.AddComponent<AudioSource>();
		// The clip is 10 s long, so a sound started by the code under test is still playing when
		// checked a few frames later.
		a.clip = new AudioClip { length = 10f };
		return a;
	}

	[Fact]
	public void ApplyDamageKeepsHitPointsInRangeKillsAtZeroAndSkipsInvulnerable()
	{
		PlayerCharacter pc = Scene();
		ActivateAll();
		pc.CurrentHitPoints = 15f;
		pc.ApplyDamage(5f);
		Assert.Equal(10f, pc.CurrentHitPoints);
		Assert.Equal(CharacterStatus.Normal, pc.CurrentState);
		// Negative damage heals but stops at max: 10 + 500 is capped at 100.
		pc.ApplyDamage(-500f);
		Assert.Equal(100f, pc.CurrentHitPoints);
		pc.CurrentState = CharacterStatus.Invulnerable;
		pc.ApplyDamage(new DamageInfo(150f, DamageType.Range));
		// An invulnerable character takes nothing, even 150 points.
		Assert.Equal(100f, pc.CurrentHitPoints);
		pc.CurrentState = CharacterStatus.Normal;
		// 150 points on 100 leave 0, not a negative value, and the state becomes Dead.
		pc.ApplyDamage(new DamageInfo(150f, DamageType.Range));
		Assert.Equal(0f, pc.CurrentHitPoints);
		Assert.Equal(CharacterStatus.Dead, pc.CurrentState);
	}

	[Fact]
	public void HealCharacterClampsBetweenOneAndMaxAndSkipsTheDead()
	{
		PlayerCharacter pc = Scene();
		ActivateAll();
		pc.CurrentHitPoints = 90f;
		// Healing caps at max: 90 + 30 gives 100.
		pc.HealCharacter(30f);
		Assert.Equal(100f, pc.CurrentHitPoints);
		pc.CurrentHitPoints = 5f;
		// A negative heal lowers hit points but not below 1: 5 - 10 gives 1.
		pc.HealCharacter(-10f);
		Assert.Equal(1f, pc.CurrentHitPoints);
		pc.CurrentHitPoints = 0f;
		pc.CurrentState = CharacterStatus.Dead;
		pc.HealCharacter(50f);
		Assert.Equal(0f, pc.CurrentHitPoints);
	}

	[Fact]
	public void CharacterAttributesItemsSoundScoreAndDifficulty()
	{
		PlayerCharacter pc = Scene();
		ActivateAll();
		pc.AttrituteList = new[] { new Attribute { Name = "Fuerza", CurrentValue = 3, OriginalValue = 8 } };
		Assert.True(pc.IsAttributePresent("Fuerza"));
		Assert.False(pc.IsAttributePresent("Magia"));
		// Restoring a missing attribute does nothing. Restoring Fuerza sets its current value back
		// to the original 8.
		pc.RestoreAttribute("Magia");
		pc.RestoreAttribute("Fuerza");
		Assert.Equal(8, pc.AttrituteList[0].CurrentValue);
		Item item = new Item { Name = "Llave", Amount = 1 };
		// The player here takes no items, so adding and both removals report false.
		Assert.False(pc.AddItem(item));
		Assert.False(pc.RemoveItem(item));
		Assert.False(pc.RemoveItem(item, 2));
		Assert.Equal(5f, pc.GetDamageResistance(DamageType.Range));
		AudioSource a = Audio(pc.gameObject);
		pc.PlaySound(a);
		Assert.True(a.isPlaying);
		pc.IncreaseScore(5f);
		// Score does not go below 0: 5 - 8 gives 0, then 0 + 4 - 1 gives 3.
		pc.ReduceScore(8f);
		Assert.Equal(0f, pc.Score);
		pc.IncreaseScore(4f);
		pc.ReduceScore(1f);
		Assert.Equal(3f, pc.Score);
		CharacterAI ai = Body<CharacterAI>(Make("Enemy", -50f, 0f, 0f), 100f);
		ai.SetDifficulty(Difficulty.Hard);
		Assert.Equal(Difficulty.Hard, ai.GetDifficulty());
	}

	[Fact]
	public void DestroyingACharacterRaisesOnCharacterDestroyForItsSubscribers()
	{
		PlayerCharacter pc = Scene();
		CharacterAI ai = Body<CharacterAI>(Make("Enemy", -50f, 0f, 0f), 100f);
		ActivateAll();
		Transform got = null;
		// The handler receives the destroyed character's transform.
		ai.OnCharacterDestroy += t => got = t;
		Transform aiTransform = ai.transform;
		Object.Destroy(ai.gameObject);
		Engine.Step();
		Assert.Same(aiTransform, got);
		// The player has no subscriber; this frame only needs to run without an exception.
		Object.Destroy(pc.gameObject);
		Engine.Step();
	}

	[Fact]
	public void CombatSystemCalculatesDamageFromAttackAndResistanceAndAppliesIt()
	{
		PlayerCharacter pc = Scene();
		CharacterAI ai = Body<CharacterAI>(Make("Enemy", -50f, 0f, 0f), 100f);
		ActivateAll();
		ICombatSystem combat = Singleton<ICombatSystem>.Instance;
		Assert.IsType<CombatSystemGeneral>(combat);
		// The combat system is found through Singleton after the factory was given
		// CombatSystemGeneral. The enemy's attack on the player comes out as 15 Melee with the
		// enemy as caster.
		DamageInfo hit = combat.CalculateDamage(ai, pc);
		Assert.Equal(15f, hit.DamageAmount);
		Assert.Equal(DamageType.Melee, hit.DamageType);
		Assert.Same(ai, hit.Caster);
		combat.ApplyDamage(pc, hit);
		Assert.Equal(85f, pc.CurrentHitPoints);
		combat.ApplyDamage(ai, new DamageInfo(30f, DamageType.Range, pc));
		Assert.Equal(70f, ai.CurrentHitPoints);
		// With no caster there is no damage to calculate, and null comes back.
		Assert.Null(combat.CalculateDamage(null, pc));
	}

	private DamageTrigger Hurt(GameObject go, float amount, ICharacter caster)
	{
		// A 2-unit trigger whose DamageTrigger deals its own CharacterDamage, carrying amount,
		// Melee type and caster.
		Box(go, 2f, true);
		DamageTrigger t = go.AddComponent<DamageTrigger>();
		t.Damage = go.AddComponent<CharacterDamage>();
		t.Damage.DamageInfo = new DamageInfo(amount, DamageType.Melee, caster);
		return t;
	}

	[Fact]
	public void DamageTriggerHitsOncePerEntryWithEffectAndSkipsItsCaster()
	{
		PlayerCharacter pc = Scene();
		CharacterAI ai = Body<CharacterAI>(Make("Enemy", 0f, 0f, 0f), 100f);
		// The enemy stands inside the spikes from the start but is their caster, so it must never
		// be hurt.
		DamageTrigger t = Hurt(Make("Spikes", 0f, 0f, 0f), 25f, ai);
		t.AutoClearReceivers = true;
		t.AudioEffect = Audio(t.gameObject);
		t.EffectPrefab = new GameObject("Sparks");
		ActivateAll();
		Assert.Equal(100f, ai.CurrentHitPoints);
		MoveTo(pc, 0f, 0f, 0f);
		// The 25-point hit shows after MoveTo's frame and one more frame.
		Engine.Step();
		Assert.Equal(75f, pc.CurrentHitPoints);
		Assert.True(t.AudioEffect.isPlaying);
		Assert.Equal(1, level.Effects.childCount);
		// Twenty frames, 0.4 s, are enough for the spawned effect to be removed from Effects.
		Engine.Run(20, 0.02f);
		Assert.Equal(0, level.Effects.childCount);
		MoveTo(pc, 50f, 0f, 0f);
		MoveTo(pc, 0f, 0f, 0f);
		// With AutoClearReceivers on, exiting forgets the player, so re-entry hits again: 75 - 25
		// = 50.
		Assert.Equal(50f, pc.CurrentHitPoints);
		t.AutoClearReceivers = false;
		MoveTo(pc, 50f, 0f, 0f);
		MoveTo(pc, 0f, 0f, 0f);
		// With it off, the player is remembered across exit and re-entry, so hit points stay 50.
		Assert.Equal(50f, pc.CurrentHitPoints);
		Assert.Equal(100f, ai.CurrentHitPoints);
	}

	[Fact]
	public void CharacterAIAttackEventsSwitchItsDamageTriggers()
	{
		PlayerCharacter pc = Scene();
		CharacterAI ai = Body<CharacterAI>(Make("Enemy", 0f, 0f, 5f), 100f);
		// The Fist trigger starts with 0 damage and no caster; StartAttack swaps in the 40-point
		// punch from the enemy.
		DamageTrigger t = Hurt(Make("Fist", 0f, 0f, 1f, ai.gameObject), 0f, null);
		CharacterDamage punch = t.gameObject.AddComponent<CharacterDamage>();
		punch.DamageInfo = new DamageInfo(40f, DamageType.Melee, ai);
		ai.Attacks = new[] { new AttackInfo { AttackName = "Punch", AttackDamage = punch, AttackTriggers = new Collider[] { t.GetComponent<Collider>() } } };
		t.GetComponent<Collider>().enabled = false;
		ActivateAll();
		MoveTo(pc, 0f, 0f, 6f);
		Assert.Equal(100f, pc.CurrentHitPoints);
		// The argument 0 picks the first AttackInfo, which turns its trigger on and points the
		// DamageTrigger at punch.
		ai.SendMessage("StartAttack", 0);
		Assert.True(t.GetComponent<Collider>().enabled);
		Assert.Same(punch, t.Damage);
		Engine.Step();
		// The player takes 40, giving 60. The enemy, on the edge of its own fist, is the caster
		// and is spared.
		Assert.Equal(60f, pc.CurrentHitPoints);
		Assert.Equal(100f, ai.CurrentHitPoints);
		ai.SendMessage("FinishAttack", 0);
		Assert.False(t.GetComponent<Collider>().enabled);
		Engine.Step();
		ai.SendMessage("StartAttack", 0);
		Engine.Step();
		// After FinishAttack turns the collider off and a frame passes, starting again counts as a
		// fresh hit: 60 - 40 = 20.
		Assert.Equal(20f, pc.CurrentHitPoints);
	}
	private TrapsActivator Trap(GameObject go, colliderType type, Animator arbol)
	{
		Box(go, 2f, true);
		TrapsActivator t = go.AddComponent<TrapsActivator>();
		// Arbol is the animator's object. With damage between 5 and 10, the checks expect each hit
		// to cost 5 to 9 points.
		t.Type = type;
		t.Arbol = arbol.gameObject;
		t.AudioHit = Audio(go);
		t.AudioAtack = Audio(go);
		t.MinDamage = 5;
		t.MaxDamage = 10;
		return t;
	}

	[Fact]
	public void TrapAlertColliderWarnsAndAttackColliderActivatesOnlyForThePlayer()
	{
		PlayerCharacter pc = Scene();
		Animator arbol = Make("Arbol", 0f, 0f, 20f).AddComponent<Animator>();
		TrapsActivator alert = Trap(Make("Alert", 0f, 0f, 0f), colliderType.Alert, arbol);
		TrapsActivator attack = Trap(Make("Attack", 0f, 0f, 10f), colliderType.Attack, arbol);
		CharacterAI ai = Body<CharacterAI>(Make("Enemy", 0f, 0f, -10f), 100f);
		ActivateAll();
		MoveTo(pc, 0f, 0f, 0f);
		// Entering the alert collider sets Alert and plays AudioHit, but does not set activate.
		Assert.True(arbol.GetBool("Alert"));
		Assert.False(arbol.GetBool("activate"));
		Assert.True(alert.AudioHit.isPlaying);
		MoveTo(ai, 0f, 0f, 10f);
		// The enemy entering the attack collider plays the attack sound but does not set activate;
		// only the player does.
		Assert.False(arbol.GetBool("activate"));
		Assert.True(attack.AudioAtack.isPlaying);
		MoveTo(pc, 0f, 0f, 10f);
		// Moving from alert to attack clears Alert, stops the alert sound and sets activate.
		Assert.False(arbol.GetBool("Alert"));
		Assert.False(alert.AudioHit.isPlaying);
		Assert.True(arbol.GetBool("activate"));
		MoveTo(pc, 50f, 0f, 0f);
		Assert.False(arbol.GetBool("activate"));
		// Leaving the attack collider clears activate, and its AudioHit is playing by then.
		Assert.True(attack.AudioHit.isPlaying);
	}

	[Fact]
	public void MeleeDamageHitsOnceOnlyWhileTheAttackIsActivated()
	{
		PlayerCharacter pc = Scene();
		Animator arbol = Make("Arbol", 0f, 0f, 20f).AddComponent<Animator>();
		TrapsActivator trap = Trap(Make("Attack", 0f, 0f, 20f), colliderType.Attack, arbol);
		trap.Effect = new GameObject("Splinters");
		GameObject branch = Make("Branch", 0f, 0f, 0f);
		Box(branch, 2f, true);
		branch.AddComponent<MeleeDamage>().AttackActivator = trap;
		branch.AddComponent<AttackActivator>().Trap = trap;
		ActivateAll();
		MoveTo(pc, 0f, 0f, 0f);
		// Before ActivateAttack the branch deals nothing.
		Assert.Equal(100f, pc.CurrentHitPoints);
		MoveTo(pc, 50f, 0f, 0f);
		branch.SendMessage("ActivateAttack");
		Assert.True(trap.Attacking);
		MoveTo(pc, 0f, 0f, 0f);
		// With the attack armed, entry costs 5 to 9 points and disarms the trap, so the branch
		// hits once per activation.
		Assert.InRange(pc.CurrentHitPoints, 91f, 95f);
		Assert.False(trap.Attacking);
		Assert.True(trap.AudioHit.isPlaying);
		Assert.Equal(1, level.Effects.childCount);
		branch.SendMessage("ActivateAttack");
		// Arming and disarming before entry leaves nothing armed, so re-entry costs nothing.
		branch.SendMessage("DeactivateAttack");
		float hp = pc.CurrentHitPoints;
		MoveTo(pc, 50f, 0f, 0f);
		MoveTo(pc, 0f, 0f, 0f);
		Assert.Equal(hp, pc.CurrentHitPoints);
	}

	[Fact]
	public void RangeDamageHitsThePlayerAndRearmsItsTriggerAfterADelay()
	{
		PlayerCharacter pc = Scene();
		Animator arbol = Make("Arbol", 0f, 0f, 20f).AddComponent<Animator>();
		TrapsActivator trap = Trap(Make("Attack", 0f, 0f, 20f), colliderType.Attack, arbol);
		GameObject thorn = Make("Thorn", 0f, 0f, 0f);
		BoxCollider box = Box(thorn, 2f, true);
		thorn.AddComponent<RangeDamage>().AttackActivator = trap;
		ActivateAll();
		MoveTo(pc, 0f, 0f, 0f);
		Assert.InRange(pc.CurrentHitPoints, 91f, 95f);
		Assert.True(trap.AudioHit.isPlaying);
		// After a hit the thorn's collider switches off.
		Assert.False(box.enabled);
		MoveTo(pc, 50f, 0f, 0f);
		// It is still off 54 frames (1.08 s) after the move out, and back on after ten more (1.28
		// s).
		Engine.Run(54, 0.02f);
		Assert.False(box.enabled);
		Engine.Run(10, 0.02f);
		Assert.True(box.enabled);
		MoveTo(pc, 0f, 0f, 0f);
		// A second hit takes the total to two hits, 10 to 18 points, so 81 to 90 covers it.
		Assert.InRange(pc.CurrentHitPoints, 81f, 90f);
	}

	[Theory]
	[InlineData(TypeOfTrigger.Activator, true)]
	[InlineData(TypeOfTrigger.Deactivator, false)]
	public void ObstacleTriggerSetsItsObstaclesWhenThePlayerEnters(TypeOfTrigger type, bool active)
	{
		PlayerCharacter pc = Scene();
		GameObject wall = Make("Wall", 0f, 0f, 30f);
		CharacterAI ai = Body<CharacterAI>(Make("Enemy", 0f, 0f, -10f), 100f);
		GameObject go = Make("Obstacle", 0f, 0f, 0f);
		Box(go, 2f, true);
		ObstacleTrigger t = go.AddComponent<ObstacleTrigger>();
		t.Obstacle = new[] { wall };
		t.TriggerType = type;
		ActivateAll();
		// The wall starts in the opposite state, so only the player's entry changes it. The
		// enemy's entry just before must not.
		wall.SetActive(!active);
		MoveTo(ai, 0f, 0f, 0f);
		Assert.Equal(!active, wall.activeSelf);
		MoveTo(pc, 0f, 0f, 0f);
		Assert.Equal(active, wall.activeSelf);
	}
	[Fact]
	public void DeadTriggerKillsThePlayerThroughPlayerManager()
	{
		PlayerCharacter pc = Scene();
		Box(Make("Pit", 0f, 0f, 0f), 2f, true).gameObject.AddComponent<DeadTrigger>();
		ActivateAll();
		MoveTo(pc, 0f, 0f, 0f);
		// The pit sets hit points to 0 and the state to Dead.
		Assert.Equal(0f, pc.CurrentHitPoints);
		Assert.Equal(CharacterStatus.Dead, pc.CurrentState);
	}

	[Fact]
	public void HPRegenerationHealsScoresHidesAndRearmsAfterTwoSeconds()
	{
		PlayerCharacter pc = Scene();
		// The heal's Glow is expected under this Effects child of the player, not under
		// level.Effects.
		GameObject effects = Make("Effects", 0f, 0f, 0f, pc.gameObject);
		GameObject go = Make("Heart", 0f, 0f, 0f);
		Box(go, 2f, true);
		HPRegeneration hp = go.AddComponent<HPRegeneration>();
		hp.AmountHPToRegenerate = 20;
		hp.Audio = Audio(go);
		hp.Effect = new GameObject("Glow");
		ActivateAll();
		pc.CurrentHitPoints = 50f;
		MoveTo(pc, 0f, 0f, 0f);
		// Healing 20 takes 50 to 70 and adds 20 to the score; the heart hides itself and plays its
		// sound.
		Assert.Equal(70f, pc.CurrentHitPoints);
		Assert.Equal(20f, pc.Score);
		Assert.False(go.activeSelf);
		Assert.True(hp.Audio.isPlaying);
		Assert.Equal(1, effects.transform.childCount);
		// Shown again by hand, the heart still gives nothing on a quick re-entry.
		go.SetActive(true);
		MoveTo(pc, 50f, 0f, 0f);
		MoveTo(pc, 0f, 0f, 0f);
		Assert.Equal(70f, pc.CurrentHitPoints);
		MoveTo(pc, 50f, 0f, 0f);
		Engine.Run(100, 0.02f);
		MoveTo(pc, 0f, 0f, 0f);
		// After 100 frames of 0.02 s, two seconds, it works again: 70 + 20 = 90.
		Assert.Equal(90f, pc.CurrentHitPoints);
	}

	private CharacterAI Enemy(int attacks, List<Collider> triggers)
	{
		// The enemy stands at z -20. Attack i gets a disabled 10-point trigger child at the
		// enemy's origin, and triggers holds those colliders in attack order.
		CharacterAI ai = Body<CharacterAI>(Make("Enemy", 0f, 0f, -20f), 100f);
		ai.Attacks = new AttackInfo[attacks];
		for (int i = 0; i < attacks; i++)
		{
			DamageTrigger t = Hurt(Make("Hit" + i, 0f, 0f, 0f, ai.gameObject), 10f, ai);
			Collider c = t.GetComponent<Collider>();
			c.enabled = false;
			triggers.Add(c);
			ai.Attacks[i] = new AttackInfo { AttackDamage = t.Damage, AttackTriggers = new[] { c } };
		}
		return ai;
	}

	[Fact]
	public void GolemAnimationEventsDriveAttacksDebrisSoundsFireAndTimers()
	{
		Scene();
		List<Collider> hits = new List<Collider>();
		CharacterAI ai = Enemy(2, hits);
		GolemLogic golem = ai.gameObject.AddComponent<GolemLogic>();
		golem.Character = ai;
		golem.StrongAttackIndex = 1;
		golem.Fire = Make("Fire", 0f, 0f, 0f, ai.gameObject);
		golem.Fire.SetActive(false);
		golem.RockPrefab = new GameObject("Rocks");
		GameObject rock = new GameObject("Rock");
		rock.transform.SetParent(golem.RockPrefab.transform, false);
		rock.AddComponent<CharacterDamage>().DamageInfo = new DamageInfo(10f, DamageType.Melee);
		golem.ResetTimersAtIdle = new[] { ai.gameObject.AddComponent<TimeCondition>() };
		ActivateAll();
		// The fast attack opens only the first attack's trigger; the strong one uses
		// StrongAttackIndex 1.
		ai.SendMessage("StartFastAttack");
		Assert.True(hits[0].enabled);
		Assert.False(hits[1].enabled);
		ai.SendMessage("FinishFastAttack");
		ai.SendMessage("StartStrongAttack");
		Assert.False(hits[0].enabled);
		Assert.True(hits[1].enabled);
		ai.SendMessage("FinishStrongAttack");
		Assert.False(hits[1].enabled);
		// These messages take the collider itself and switch just that one.
		ai.SendMessage("ActivateCollider", hits[0]);
		Assert.True(hits[0].enabled);
		ai.SendMessage("DeactivateCollider", hits[0]);
		Assert.False(hits[0].enabled);
		ai.SendMessage("CreateRockDebris");
		// The debris is spawned under level.Effects, and its CharacterDamage gets the golem's
		// character as caster.
		Transform rocks = level.Effects.GetChild(0);
		Assert.Same(ai, rocks.GetComponentInChildren<CharacterDamage>().DamageInfo.Caster);
		// Two hundred seventy frames, 5.4 s, are enough for the debris to be removed.
		Engine.Run(270, 0.02f);
		Assert.Equal(0, level.Effects.childCount);
		AudioSource roar = Audio(ai.gameObject);
		golem.PlaySound(roar);
		golem.PlaySound(roar);
		// A second PlaySound while the clip still plays does not start it again, so playCount
		// stays 1.
		Assert.Equal(1, roar.playCount);
		ai.SendMessage("StopSound", roar);
		Assert.False(roar.isPlaying);
		ai.SendMessage("ActivateParticle");
		Assert.True(golem.Fire.activeSelf);
		// The frames run so far have left the timer above zero, and ResetTimersAtIdleFinish must
		// set it back to 0.
		Assert.True(golem.ResetTimersAtIdle[0].CurrentTime > 0f);
		ai.SendMessage("ResetTimersAtIdleFinish");
		Assert.Equal(0f, golem.ResetTimersAtIdle[0].CurrentTime);
	}

	[Theory]
	[InlineData("GanchoCorto", 0)]
	[InlineData("GiroManosAbiertas", 1)]
	[InlineData("GolpeLanzaEspinas", 2)]
	[InlineData("GiroManosCerradas", 3)]
	public void CactusAttackEventsOpenAndCloseTheirOwnTriggers(string attack, int index)
	{
		Scene();
		List<Collider> hits = new List<Collider>();
		CharacterAI ai = Enemy(4, hits);
		ai.gameObject.AddComponent<CactusLogic>().Character = ai;
		ActivateAll();
		ai.SendMessage("StartAttack" + attack);
		// Each named attack opens only its own trigger, by index 0 to 3 in the order of the
		// InlineData.
		for (int i = 0; i < 4; i++) Assert.Equal(i == index, hits[i].enabled);
		ai.SendMessage("FinishAttack" + attack);
		Assert.False(hits[index].enabled);
	}

	[Fact]
	public void CactusTurnsTowardItsTargetOnlyWhenItHasOne()
	{
		PlayerCharacter pc = Scene();
		CharacterAI ai = Enemy(0, new List<Collider>());
		ai.gameObject.AddComponent<CactusLogic>().Character = ai;
		ActivateAll();
		ai.SendMessage("OrientCharacterToTarget");
		// With no target the call leaves the rotation unchanged.
		Assert.Equal(Quaternion.identity, ai.transform.rotation);
		ai.Target = pc.transform;
		pc.transform.position = ai.transform.position + Vector3.right * 5f;
		// Each call turns part of the way. Seventy calls toward a target 5 units along +x leave
		// the forward within a dot product of 0.99 of Vector3.right.
		for (int i = 0; i < 70; i++) ai.SendMessage("OrientCharacterToTarget");
		Assert.True(Vector3.Dot(ai.transform.forward, Vector3.right) > 0.99f);
	}
	[Fact]
	public void SierraRotationSwitchesAnimatorParticlesAndSoundAndExitClearsReceivers()
	{
		PlayerCharacter pc = Scene();
		GameObject go = Make("Sierra", 0f, 0f, 0f);
		SierraLogic saw = go.AddComponent<SierraLogic>();
		saw.Damage = Hurt(go, 10f, null);
		saw.Anim = go.AddComponent<Animator>();
		saw.SierraAudio = Audio(go);
		ParticleSystem sparks = Make("Sparks", 0f, 0f, 0f, go).AddComponent<ParticleSystem>();
		saw.Effect = sparks.transform;
		ActivateAll();
		Assert.False(sparks.isPlaying);
		go.SendMessage("StartRotation");
		Assert.True(saw.Anim.GetBool("Activada"));
		Assert.True(sparks.isPlaying);
		Assert.True(saw.SierraAudio.isPlaying);
		go.SendMessage("StopRotation");
		Assert.False(saw.Anim.GetBool("Activada"));
		Assert.False(sparks.isPlaying);
		Assert.False(saw.SierraAudio.isPlaying);
		MoveTo(pc, 0f, 0f, 0f);
		MoveTo(pc, 50f, 0f, 0f);
		MoveTo(pc, 0f, 0f, 0f);
		// The saw trigger deals 10 on each of the two entries, 100 - 20 = 80. Exiting must clear
		// the player from its receivers.
		Assert.Equal(80f, pc.CurrentHitPoints);
	}

	[Fact]
	public void SmashRockSmashesOnEnterStopsOnExitWithSoundAndDebris()
	{
		PlayerCharacter pc = Scene();
		GameObject go = Make("Rock", 0f, 0f, 0f);
		Box(go, 2f, true);
		SmashRockLogic rock = go.AddComponent<SmashRockLogic>();
		rock.Anim = go.AddComponent<Animator>();
		// The named states give Play("Smash") and Play("Pull Up") something to enter.
		RuntimeAnimatorController ctl = new RuntimeAnimatorController();
		ctl.AddState("Idle", 0);
		ctl.AddState("Smash", 0);
		ctl.AddState("Pull Up", 0);
		rock.Anim.runtimeAnimatorController = ctl;
		rock.Audio = Audio(go);
		rock.ApplySmashEffect = true;
		rock.EffectPrefab = new GameObject("Dust");
		ActivateAll();
		MoveTo(pc, 0f, 0f, 0f);
		Assert.True(rock.Anim.GetBool("Smash"));
		Assert.True(rock.Anim.GetBool("Pull"));
		MoveTo(pc, 50f, 0f, 0f);
		Assert.False(rock.Anim.GetBool("Smash"));
		// Leaving clears Smash but leaves Pull set.
		Assert.True(rock.Anim.GetBool("Pull"));
		rock.Anim.Play("Smash");
		Engine.Run(10, 0.02f);
		Assert.True(rock.Audio.isPlaying);
		rock.Anim.Play("Pull Up");
		// The sound plays while Smash runs and is off once Pull Up has run for a second.
		Engine.Run(50, 0.02f);
		Assert.False(rock.Audio.isPlaying);
		go.SendMessage("CreateSmashDebrisEffect");
		Assert.Equal(1, level.Effects.childCount);
	}

	[Fact]
	public void HitPointBarShowsPlayerHitPointsAndDelayedBarFollows()
	{
		Scenes.Level();
		Engine.Run(3, 0.02f);
		HitPointBar bar = Object.FindObjectOfType<HitPointBar>();
		PlayerCharacter pc = bar.Character;
		// A full bar is 100 of 100 hit points.
		Assert.Equal(1f, bar.Bar.value);
		pc.ApplyDamage(40f);
		Engine.Step();
		// After 40 damage the bar shows 60 / 100 = 0.6 and the text "60". The delayed bar has not
		// moved yet.
		Assert.Equal(0.6f, bar.Bar.value, 3);
		Assert.Equal("60", bar.HitPoints.text);
		Assert.Equal(1f, bar.BarDelay.value);
		Engine.Run(90, 0.02f);
		// It still shows 1 after 90 frames, 1.8 s.
		Assert.Equal(1f, bar.BarDelay.value);
		Engine.Run(120, 0.02f);
		// After 120 more frames it has caught up to about 0.6.
		Assert.Equal(0.6f, bar.BarDelay.value, 1);

		// A bar with no character, while the player manager has no player, stays idle.
		PlayerManager.Instance.Player = null;
		// This bar only needs to run three frames without an exception.
		new GameObject("EmptyBar").AddComponent<HitPointBar>();
		Engine.Run(3, 0.02f);
	}
}

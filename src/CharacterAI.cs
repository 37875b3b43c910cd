/*
 * An AI character that runs its CharacterLogic in LateUpdate while it is alive and timeScale is
 * above zero. StartAttack and FinishAttack take an index into Attacks and switch that attack's
 * damage triggers on and off.
 */
using UnityEngine;


public class CharacterAI : ICharacter
{
	public ICharacterLogic CharacterLogic;
	
	public override void SetDifficulty(Difficulty diff)
	{
		this.Difficulty = diff;
	}
	
	public override Difficulty GetDifficulty()
	{
		return this.Difficulty;
	}
	
	private void LateUpdate()
	{
		if(this.CurrentState != CharacterStatus.Dead) 
		{
			if(CharacterLogic && Time.timeScale > 0f)
			{
				this.CharacterLogic.ExecuteLogic();
			}
		}
	}
	
	/// <summary>
	/// Configure the enable the damageTrigger
	/// This animator action is called during animation callback
	/// </summary>
	/// <param name="attackIndex">Index.</param>
	public void StartAttack(int attackIndex)
	{
		if(Attacks == null || Attacks.Length < 1)
			return;
		
		AttackInfo attack = Attacks[attackIndex];
		
		Collider[] triggers = attack.AttackTriggers;
		foreach(Collider c in triggers)
		{
			DamageTrigger damageTrigger = c.GetComponent<DamageTrigger>();
			if(damageTrigger)
			{
				// Clearing the receivers and loading this attack's damage before enabling the
				// collider starts each swing with no receivers carried over from the last one.
				damageTrigger.DamageReceivers.Clear();
				damageTrigger.Damage = attack.AttackDamage;
			}
			c.enabled = true;
		}
	}
	
	/// <summary>
	/// Finishs the attack. This animator action is called during animation callback.
	/// </summary>
	/// <param name="attackIndex">Index.</param>
	public void FinishAttack(int attackIndex)
	{
		if(Attacks == null || Attacks.Length < 1)
			return;
		
		AttackInfo attack = Attacks[attackIndex];
		
		Collider[] triggers = attack.AttackTriggers;
		foreach(Collider c in triggers)
		{
			c.enabled = false;
		}
	}
}

/*
 * Opens and closes an enemy's attack trigger colliders by attack index, spawns timed rock debris
 * whose hits are credited to that enemy, and restarts a set of timers, with small helpers for
 * colliders, sounds and a fire object. The fast and strong methods only pass their configured
 * indices into Character.Attacks to StartAttack and FinishAttack, so a start must come before the
 * finish for the same index for the triggers to be live in between.
 */
using UnityEngine;

public class GolemLogic : MonoBehaviour
{
    private ParticleSystem[] partSystems;
    public GameObject Fire;
    private GameObject rocksInstance;

    public CharacterAI Character;
    public int FastAttackIndex, StrongAttackIndex;
    public GameObject RockPrefab;
    public TimeCondition[] ResetTimersAtIdle;
    public float RocksDestroyTime = 5.2f;

    public void StartFastAttack()
    {
        StartAttack(FastAttackIndex);
    }

    public void FinishFastAttack()
    {
        FinishAttack(FastAttackIndex);
    }

    public void StartStrongAttack()
    {
        StartAttack(StrongAttackIndex);
    }

    public void FinishStrongAttack()
    {
        FinishAttack(StrongAttackIndex);
    }

    public void ResetTimersAtIdleFinish()
    {
        foreach (TimeCondition condition in ResetTimersAtIdle)
        {
            condition.RestartTimer();
        }
    }

    public void ActivateCollider(Collider col)
    {
        if (col)
        {
            col.enabled = true;
        }
    }

    public void DeactivateCollider(Collider col)
    {
        if (col)
        {
            col.enabled = false;
        }
    }

    public void StartAttack(int attackIndex)
    {
        // Nothing happens without a character or attacks; the index is used as given, so
        // FastAttackIndex and StrongAttackIndex must fall inside Attacks.
        if (!Character || (Character.Attacks == null) || (Character.Attacks.Length < 1))
        {
            return;
        }
        AttackInfo attack = Character.Attacks[attackIndex];
        Collider[] triggers = attack.AttackTriggers;
        foreach (Collider trigger in triggers)
        {
            DamageTrigger damage = trigger.GetComponent<DamageTrigger>();
            if (damage)
            {
                // Receivers left from an earlier swing are cleared and this attack's damage is
                // copied in before the collider is enabled.
                damage.DamageReceivers.Clear();
                damage.Damage = attack.AttackDamage;   
            } 
            trigger.enabled = true;
        }
    }

    public void FinishAttack(int attackIndex)
    {
        if (!Character || (Character.Attacks == null) || (Character.Attacks.Length < 1))
        {
            return;
        }
        AttackInfo attack = Character.Attacks[attackIndex];
        Collider[] triggers = attack.AttackTriggers;
        foreach (Collider trigger in triggers)
        {
            trigger.enabled = false;
        }
    }

    public void CreateRockDebris()
    {
        Transform thisTransform = this.transform;
        // LookRotation of the forward vector keeps the facing but drops any roll.
        rocksInstance = (GameObject)Instantiate(RockPrefab, thisTransform.position, Quaternion.LookRotation(thisTransform.rotation * Vector3.forward));
        rocksInstance.transform.parent = Singleton<IManagerFactory>.Instance.LevelManager.Effects;
        CharacterDamage[] damages = rocksInstance.GetComponentsInChildren<CharacterDamage>();
        foreach (CharacterDamage damage in damages)
        {
            // Setting the caster on every CharacterDamage in the debris credits its hits to this
            // character.
            damage.DamageInfo.Caster = Character;
        }
        // A time of zero or below falls back to 6.4 seconds, so the debris is always removed.
        if (RocksDestroyTime > 0.0f)
        {
            Destroy(rocksInstance, RocksDestroyTime);
        }
        else
        {
            Destroy(rocksInstance, 6.4f);
        }
    }

    public void PlaySound(AudioSource audio)
    {
        // Skipping Play while already playing keeps a repeated call from restarting the clip.
        if (!audio.isPlaying)
        {
            audio.Play();
        }
    }

    public void StopSound(AudioSource audio)
    {
        audio.Stop();
    }

    public void ActivateParticle()
    {
        Fire.SetActive(true);
    }
}

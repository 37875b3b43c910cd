/*
 * Applies a CharacterDamage to characters that enter this trigger and spawns an optional sound and
 * particle effect for each hit. OnTriggerEnter passes the collider to ApplyAttackDamage. That
 * method skips the damage's caster and any transform already in DamageReceivers, so each receiver
 * is hit at most once until the list is cleared. With AutoClearReceivers on, OnTriggerExit empties
 * the list so the same targets can be hit again on their next entry.
 */
using System.Collections.Generic;

using UnityEngine;

public class DamageTrigger : MonoBehaviour
{
    private GameObject effectInstance;	
    
    public CharacterDamage Damage;
    public GameObject EffectPrefab;
    public AudioSource AudioEffect;
    public float EffectDuration = 0.3f;
    [Tooltip("The DamageReceivers list will be cleared at trigger exit.")]
    public bool AutoClearReceivers;
    public bool UseCustomRotation;
    public Transform CustomRotation;
    
    [Header("Debug Only")]
    public List<Transform> DamageReceivers;

    private void Start()
    {
        // Replaces whatever the Inspector put in the list, so every run starts with no recorded
        // receivers.
        DamageReceivers = new List<Transform>();
    }

	private void OnTriggerEnter(Collider other)
    {
        ApplyAttackDamage(other);
    }

    private void OnTriggerExit(Collider other)
    {
        if (AutoClearReceivers)
        {
            var otherEnemy = other.GetComponent<ICharacter>();
            if (otherEnemy != null)
            {
                if (Damage != null && Damage.DamageInfo != null && Damage.DamageInfo.Caster != null)
                {
                    // The whole list is cleared, not only the leaving collider, whenever a
                    // non-caster character exits; the caster leaving keeps the list, and with no
                    // caster info any character's exit clears it.
                    if (otherEnemy != Damage.DamageInfo.Caster)
                    {
                        DamageReceivers.Clear();
                    }
                }
                else
                {
                    DamageReceivers.Clear();
                }
            }
        }
    }

    private void ApplyAttackDamage(Collider other)
    {
        var otherEnemy = other.GetComponent<ICharacter>();
        if (otherEnemy != null)
        {
            // Reference comparison keeps the attacker from damaging itself.
            if (otherEnemy != Damage.DamageInfo.Caster)
            {
                var otherTr = other.transform;
                // Adding the transform before ApplyDamage means a second entry of the same
                // transform is ignored until the list is cleared.
                if (!DamageReceivers.Contains(otherTr))
                {
                    DamageReceivers.Add(otherTr);

                    otherEnemy.ApplyDamage(Damage.DamageInfo);

                    if (AudioEffect)
                    {
                        AudioEffect.Play();
                    }

                    if (EffectPrefab)
                    {
                        var tr = transform;

                        // Without a custom rotation the field is overwritten with this trigger's
                        // own transform, so the effect takes the trigger's rotation.
                        if (!UseCustomRotation)
                        {
                            CustomRotation = tr;
                        }

                        effectInstance = Instantiate(EffectPrefab, tr.position, CustomRotation.rotation) as GameObject;
                        effectInstance.transform.parent = Singleton<IManagerFactory>.Instance.LevelManager.Effects;

                        // The effect's lifetime comes from the prefab's ParticleSystem duration
                        // when it has one, otherwise from EffectDuration (0.3 s by default).
                        var particles = EffectPrefab.GetComponent<ParticleSystem>();
                        if (particles != null)
                        {
                            Destroy(effectInstance, particles.duration);
                        }
                        else
                        {
                            Destroy(effectInstance, EffectDuration);
                        }
                    }
                }
            }
        }
    }
}

/*
 * Deals one random melee hit when an entering collider carries an ICharacter while the linked
 * TrapsActivator is attacking, then plays the activator's hit sound and effect.
 */
using UnityEngine;

public class MeleeDamage : MonoBehaviour 
{
    private int MinDamage;
    private int MaxDamage;
    private GameObject effectInstance;
    public TrapsActivator AttackActivator; 
    public float EffectDuration = 0.2f;

    void Start()
    {
        // Damage bounds are copied once at start, so later changes on the activator are not seen.
        MinDamage = AttackActivator.MinDamage;
        MaxDamage = AttackActivator.MaxDamage;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (AttackActivator && AttackActivator.Attacking)
        {   
            // Unity's integer Random.Range excludes the upper bound: Min 5 and Max 10 give 5 to 9.
            int randDamage = UnityEngine.Random.Range(MinDamage, MaxDamage);
            ICharacter character = other.GetComponent<ICharacter>();
            if (character)
            {
                DamageInfo info = new DamageInfo(randDamage, DamageType.Melee);
                character.ApplyDamage(info);
            }
            // Clearing Attacking here limits each attack to one hit; the sound and effect still
            // play when the collider is not a character.
            AttackActivator.Attacking = false;
            if (AttackActivator.AudioHit)
            {
                AttackActivator.AudioHit.Play();
            }
            if (AttackActivator.Effect)
            {
                Transform thisTransform = transform;
                effectInstance = (GameObject)Instantiate(AttackActivator.Effect, thisTransform.position, thisTransform.rotation);
                effectInstance.transform.parent = Singleton<IManagerFactory>.Instance.LevelManager.Effects;
                // The lifetime comes from the prefab's ParticleSystem duration when it has one,
                // else EffectDuration.
                ParticleSystem part = AttackActivator.Effect.GetComponent<ParticleSystem>();
                if (part != null)
                {
                    Destroy(effectInstance, part.duration);
                }
                else
                {
                    Destroy(effectInstance, EffectDuration);
                }
            }
        }
    }
}

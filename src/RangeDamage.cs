/*
 * Deals random ranged damage to the player on contact and plays the activator's hit sound and
 * effect. When its own collider is a trigger, it switches that collider off for 1.2 seconds, so
 * one contact yields one hit.
 */
using UnityEngine;

public class RangeDamage : MonoBehaviour
{
    public TrapsActivator AttackActivator;
    private int MinDamage;
    private int MaxDamage;
    private GameObject instance;
    public float EffectDuration = 0.2f;

	void Start () 
    {
        // Bounds are read once from the activator; the integer Random.Range below never returns
        // MaxDamage itself.
        MinDamage = AttackActivator.MinDamage;
        MaxDamage = AttackActivator.MaxDamage;
	}

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            int randDamage = UnityEngine.Random.Range(MinDamage, MaxDamage);
            PlayerCharacter character = other.GetComponent<PlayerCharacter>();
            DamageInfo info = new DamageInfo(randDamage, DamageType.Range);
            character.ApplyDamage(info);
            if (AttackActivator)
            {
                if (AttackActivator.AudioHit)
                {
                    AttackActivator.AudioHit.Play();
                }
                if (AttackActivator.Effect)
                {
                    // The effect spawns with no rotation and lasts for its prefab's ParticleSystem
                    // duration if present, otherwise EffectDuration.
                    instance = (GameObject)Instantiate(AttackActivator.Effect, this.transform.position, Quaternion.identity);
                    instance.transform.parent = Singleton<IManagerFactory>.Instance.LevelManager.Effects;
                    ParticleSystem part = AttackActivator.Effect.GetComponent<ParticleSystem>();
                    if (part != null)
                    {
                        Destroy(instance, part.duration);
                    }
                    else
                    {
                        Destroy(instance, EffectDuration);
                    }
                }
            }
            if (transform.collider.isTrigger)
            {
                transform.collider.enabled = false;
                Invoke("ActivateDamageTrigger", 1.2f);
            }
        }
    }

    public void ActivateDamageTrigger()
    {
        // Re-checks isTrigger so a collider changed to solid in the meantime is left as it is.
        if (transform.collider.isTrigger)
        {
            transform.collider.enabled = true;
        }
    }
	
}

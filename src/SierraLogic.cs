/*
 * Runs a saw hazard: StartRotation and StopRotation switch its animator flag, particle effect and
 * sound together, and a character leaving its trigger clears the damage trigger's receivers.
 */
using UnityEngine;

public class SierraLogic : MonoBehaviour
{
    public Animator Anim;
    ParticleSystem mPartSyst;
    public DamageTrigger Damage;
    public Transform Effect;
    public AudioSource SierraAudio;
	// Use this for initialization
	void Start ()
    {
        if (Effect)
        {
            mPartSyst = Effect.GetComponent<ParticleSystem>();
            if (mPartSyst)
            {
                // Particles are stopped at start, so they only appear once StartRotation runs.
                mPartSyst.Stop(true);
            }
        }
    }

    void OnTriggerExit(Collider otherCollider)
    {
        if (Damage)
        {
            ICharacter character = otherCollider.GetComponent<ICharacter>();
            if (character != null)
            {
                // The whole DamageReceivers collection is cleared, not only the character that
                // left.
                Damage.DamageReceivers.Clear();
            }
        }
    }

    public void StartRotation()
    {
        if (Anim)
        {
            Anim.SetBool("Activada", true);
        }
        if (mPartSyst)
        {
            // Play(true) and Stop(true) include child particle systems.
            mPartSyst.Play(true);
        }
        if (SierraAudio)
        {
            SierraAudio.Play();
        }
    }

    public void StopRotation()
    {
        if (Anim)
        {
            Anim.SetBool("Activada", false);
        }
        if (mPartSyst)
        {
            mPartSyst.Stop(true);
        }
        if (SierraAudio)
        {
            SierraAudio.Stop();
        }
    }
}
